/*
 * Every renderInterval seconds, rewrites the vertices of the shared mesh, so every object using
 * that mesh changes as well. With followTarget set, vertices within 6 units of the target are
 * pulled toward a point on the far side of it. All other vertices bob on a sine wave. Each step
 * moves a vertex 10% of the way from its current position to its goal, so changes ease in over
 * several ticks.
 */
using UnityEngine;
using System.Collections;

public class MeshDistortion : MonoBehaviour {

	public float speed = 0.5f;
	public float scale = 0.02f;
	public float renderInterval = 0.05f;
	public Transform target;
	public bool followTarget = false;

	private Mesh _mesh;
	private Vector3[] _originalVertices;
	private int _verticesAmount;

	private Vector3[] _vertices;

	void OnDestroy(){
		StopAllCoroutines();
	}

	// Use this for initialization
	void Start () {
		_mesh = GetComponent<MeshFilter> ().sharedMesh;
		_verticesAmount = _mesh.vertices.Length;
		_vertices = new Vector3[_verticesAmount];
		// A snapshot of the starting shape. Distances and wave offsets are always measured from
		// it, not from the vertices after they have moved.
		_originalVertices = _mesh.vertices;
		if(target == null){
			target = transform;
		}
		StartCoroutine(Render());
	}

	IEnumerator Render(){
		while(true)
		{
			yield return new WaitForSeconds(renderInterval);
			Vector3 targetPos = target.transform.position;
			float time = Time.time;
			float radius = 6f;
			float distPercent = 0;
			Vector3[] actualVertices = _mesh.vertices;
			for(int i = 0; i < _verticesAmount; i++)
			{
				Vector3 v = _originalVertices[i];
				// Converting to Vector2 drops z, so only x and y count toward the radius.
				float dist = Vector2.Distance(targetPos, v);
				if(followTarget && dist < radius){
					distPercent = dist /radius;
					float angle = Mathf.Atan2(targetPos.y - actualVertices[i].y, targetPos.x - actualVertices[i].x);
					// The goal lies past the target, on the line from the current vertex, at the
					// original distance, with z set 15 above the target. For a vertex at (0,0) and
					// a target at (3,0), the goal is (6,0).
					v = Vector3.Lerp(actualVertices[i], new Vector3(targetPos.x + (Mathf.Cos(angle) * radius * distPercent),targetPos.y + (Mathf.Sin(angle) * radius * distPercent), targetPos.z + 15), 0.1f);
				}else{
					// Because the phase includes x and y, neighbouring vertices move out of step.
					// The height change is at most scale.
					v.y += Mathf.Sin (time * speed + v.x + v.y) * scale;
					// Only y follows the wave; x and z ease back toward their original values.
					v = Vector3.Lerp(actualVertices[i], new Vector3(_originalVertices[i].x,v.y,_originalVertices[i].z),0.1f);
				}

				_vertices[i] = v;
			}
			_mesh.vertices = _vertices;
		}
	}
}
