using System;
using UnityEngine;

/// <summary>
/// Arranges shutterPartsAmount parts in a ring and turns them by apperture to open or close.
/// </summary>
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
		// With 8 parts each sits 45 degrees further round the ring.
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
			GameObject gameObject = Instantiate(shutterPartPrefab) as GameObject;
			gameObject.transform.parent = base.transform;
			gameObject.transform.localScale = Vector3.one;
			// The prefab's first child is the blade that rotates; its parent is what gets placed
			// on the ring.
			_shutterParts[i] = gameObject.transform.GetChild(0);
		}
		_initialized = true;
	}

	public void Reposition()
	{
		float num = 0f;
		for (int i = 0; i < shutterPartsAmount; i++)
		{
			Transform transform = _shutterParts[i];
			// Angle 0 points up because x uses sine and y uses cosine.
			transform.parent.localPosition = new Vector3
			{
				x = Mathf.Sin(num * ((float)Math.PI / 180f)) * _distance,
				y = Mathf.Cos(num * ((float)Math.PI / 180f)) * _distance
			};
			transform.parent.localEulerAngles = new Vector3
			{
				z = 0f - num
			};
			transform.localRotation = Quaternion.Euler(new Vector3(1f, -1f, 0f - apperture));
			num += _anglePerPart;
		}
		// Clamped to -10..60 after the parts are placed, so an out-of-range value is used for one
		// frame before it is corrected.
		apperture = ((apperture > _maxApperture) ? _maxApperture : ((apperture < _minApperture) ? _minApperture : apperture));
		// Distance runs from 1.2 at zero apperture to 2.5 at 60; negative apperture is held at
		// 1.2.
		_distance = _minDistance + apperture / _maxApperture * 1.3f;
		_distance = ((_distance < _minDistance) ? _minDistance : _distance);
		base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f - apperture));
	}

	private void Update()
	{
		if (_initialized)
		{
			Reposition();
		}
	}
}
