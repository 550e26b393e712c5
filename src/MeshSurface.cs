using UnityEngine;

/// <summary>
/// Builds a screen-sized 10 by 10 vertex grid with random depth, then moves every vertex up and
/// down each frame.
/// </summary>
public class MeshSurface : MonoBehaviour {
	private Mesh _mesh;
	private int _screenWidth; 
	private int _screenHeight;
	private int _horizontalVertices = 10; 
	private int _verticalVertices = 10;
	private int _horizontalVerticesWidth;
	private int _verticalVerticesHeight;
	private Bounds _cameraBounds;
	
	private Vector3[] _vertices;
	private int[] _triangles;
	private Vector3[] _normals;
	private Vector2[] _uvs;



	// Use this for initialization
	void Start () {
		_mesh = new Mesh();
		GetComponent<MeshFilter>().sharedMesh = _mesh;
		BuildMesh();
	}

	void UpdateInterface(){
		_screenWidth = Screen.width;
		_screenHeight = Screen.height;
		// Integer division over the segments: a width of 1080 gives 120-pixel steps, so nine steps
		// span all 1080 pixels.
		_horizontalVerticesWidth = _screenWidth / (_horizontalVertices - 1);
		_verticalVerticesHeight = _screenHeight / (_verticalVertices - 1);
		_cameraBounds = FTools.ScreenOrthoBounds(Camera.main);
		Debug.Log("" + _cameraBounds.extents + "  "  + _screenWidth +"  "+_screenHeight);
	}
	
	void BuildMesh(){
		UpdateInterface();

		// The default grid has 9 by 9 squares, two triangles each, so 486 indices.
		int squares = (_verticalVertices - 1) * (_horizontalVertices -1);
		
		_vertices = new Vector3[_horizontalVertices * _verticalVertices];
		_triangles = new int[squares * 6];
		_normals = new Vector3[_horizontalVertices * _verticalVertices];
		_uvs = new Vector2[_horizontalVertices * _verticalVertices];
		
		int count = 0;
		for(int i = 0; i < _horizontalVertices; ++i){
			for(int j = 0; j < _verticalVertices; ++j){
				// Stored column-major: index = i * _verticalVertices + j.
				_vertices[count] = new Vector3(i * _horizontalVerticesWidth, j * _verticalVerticesHeight, Random.Range(-20f,20f));

				// UVs run from 0 to 1 across both grid axes.
				_uvs[count] = new Vector2((float)i / (_horizontalVertices - 1), (float)j / (_verticalVertices - 1));
				
				_normals[count] = -Vector3.forward;
				Debug.Log(_uvs[count]);
				count++;
			}
		}
		
		int u, a, b, u2, a2, b2;
		int row = 0;
		int column = 0;
		int tringlesCount = 0;
		int verticesCount = 0;
		
		for(int i = 0; i < squares; i++){
			// u is vertex (row, column); a is the same j in the next column of vertices, b is one
			// step higher in y, and u+1 is one step above u.
			u = verticesCount;
			a = (row+1) * _verticalVertices + column; //the middle point
			b = a + 1; //the right down point
			
			/*
			the next vertices belong to the top triangle in the square
			
			c      d
			* - - *
			|   / |
			|  /  |
			|/    |
			* - - *
			a      b
			*/
			
			_triangles[tringlesCount] = u;
			_triangles[tringlesCount+1] = a;
			_triangles[tringlesCount+2] = b;
			
			/*
			the next vertices belong to the button triangle in the square
			
			c      d
			* - - *
			|    /|
			|   / |
			|	/ |
			* - - *
			a      b
			
			*/
			
			u2 = u;
			a2 = b;
			b2 = u2+1;
			
			_triangles[tringlesCount+3] = u2;
			_triangles[tringlesCount+4] = a2;
			_triangles[tringlesCount+5] = b2;
			
			tringlesCount += 6;
			
			column++;
			verticesCount++;
			
			// At the end of each column strip verticesCount skips the top vertex, keeping u equal
			// to row * _verticalVertices + column.
			if(column % (_verticalVertices-1) == 0){
				row++;
				verticesCount++;
				column = 0;
			}
		}

		Vector3[] nonSharedVertices = _vertices;
		int[] nonSharedTriangles = _triangles;
		
		// Unshare vertices
		Vector3[] vertices = new Vector3[nonSharedTriangles.Length];
		Vector2[] uvs = new Vector2[nonSharedTriangles.Length];
		
		// Each triangle corner gets its own copy of its vertex and UV, so RecalculateNormals gives
		// flat faces; the default grid yields 486 vertices.
		for(var i = 0; i < nonSharedTriangles.Length; i++) {
			vertices[i] = nonSharedVertices[nonSharedTriangles[i]];
			uvs[i] = _uvs[nonSharedTriangles[i]];
			nonSharedTriangles[i] = i;
		}
		
		// Assign back the molested vertices
		_mesh.vertices = vertices;
		_mesh.triangles = nonSharedTriangles;
		_mesh.uv = uvs;
		_mesh.RecalculateNormals();
		_mesh.RecalculateBounds();
		_mesh.Optimize();
	}
	
	// Update is called once per frame
	void Update () {
		Vector3[] vertices = _mesh.vertices;
		for (int i = 0; i < vertices.Length; i ++) {
			// The offset is added each frame rather than assigned, so height drifts along a sine
			// cycle by at most 0.1 per frame.
			vertices[i] += Vector3.up * Mathf.Sin(Time.time) * 0.1f;
		}
		
		_mesh.vertices = vertices;
	}
}
