using UnityEngine;

/// <summary>
/// Turns its object about z at speed degrees a second.
/// </summary>
public class RotateObject : MonoBehaviour
{
	public float speed;

	void Update()
	{
		Vector3 angles = transform.localEulerAngles;
		angles.z = (angles.z + speed * Time.deltaTime) % 360f;
		transform.localEulerAngles = angles;
	}
}
