/*
 * Builds a ring of shutter blades and places them again every frame from the current aperture
 * value.
 */
using UnityEngine;

public class Shutter : MonoBehaviour
{
	public int shutterPartsAmount = 8;
	public float apperture = -5f;

	private Transform[] _shutterParts;
	private float _distance;
	private float _anglePerPart;
	private float _minDistance = 1.2f;
	private float _maxApperture = 60f;
	private float _minApperture = -10f;
	private bool _initialized;

	public GameObject shutterPartPrefab;

	private void Start()
	{
		_distance = _minDistance;
		// With the default 8 parts each blade sits 45 degrees further round the ring than the one
		// before.
		_anglePerPart = 360f / shutterPartsAmount;
		CreateShutterParts();
	}

	public float maxApperture
	{
		get
		{
			return _maxApperture;
		}
	}

	private void CreateShutterParts()
	{
		_shutterParts = new Transform[shutterPartsAmount];
		for (int i = 0; i < shutterPartsAmount; i++)
		{
			GameObject shutterPart = Instantiate(shutterPartPrefab) as GameObject;
			// The second element of each blade hierarchy is the one that turns; its parent sets
			// its position on the ring.
			shutterPart.transform.parent = transform;
			shutterPart.transform.localScale = Vector3.one;
			_shutterParts[i] = shutterPart.transform.GetChild(0);
		}
		// Set only after every part exists, so Update does not reach the array before it is
		// filled.
		_initialized = true;
	}

	public void Reposition()
	{
		float angle = 0f;
		for (int i = 0; i < shutterPartsAmount; i++)
		{
			Transform blade = _shutterParts[i];
			// Uses sin for x and cos for y so that angle 0 lies straight up and the angles run
			// clockwise.
			blade.parent.localPosition = new Vector3
			{
				x = Mathf.Sin(angle * Mathf.Deg2Rad) * _distance,
				y = Mathf.Cos(angle * Mathf.Deg2Rad) * _distance
			};
			blade.parent.localEulerAngles = new Vector3
			{
				z = -angle
			};
			blade.localRotation = Quaternion.Euler(new Vector3(1f, -1f, -apperture));
			angle += _anglePerPart;
		}
		// The aperture is clamped to [-10, 60] only after the blades are placed, so the radius and
		// ring rotation worked out below take effect on the next frame.
		apperture = ((apperture > _maxApperture) ? _maxApperture : ((apperture < _minApperture) ? _minApperture : apperture));
		// Radius grows from 1.2 up to 2.5 at aperture 60; the default of -5 gives about 1.09,
		// which the next line raises back to 1.2.
		_distance = _minDistance + apperture / _maxApperture * 1.3f;
		_distance = ((_distance < _minDistance) ? _minDistance : _distance);
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -apperture));
	}

	private void Update()
	{
		if (_initialized)
		{
			Reposition();
		}
	}
}
