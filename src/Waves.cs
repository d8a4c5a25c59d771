/*
 * Ripples a mesh: Start copies its original vertices once, and each Update rebuilds them with a
 * sine-driven vertical offset and then recomputes normals.
 */
using UnityEngine;

public class Waves : MonoBehaviour
{
	public float scale = 0.1f;
	public float speed = 1.0f;
	public float noiseStrength = 1f;
	public float noiseWalk = 1f;

	Vector3[] _vertices;
	int _vertexCount;
	Mesh _mesh;

	public void Start ()
	{
		_mesh = GetComponent<MeshFilter>().mesh;
		_vertices = _mesh.vertices;
		_vertexCount = _vertices.Length;
	}

	public void Update ()
	{
		Vector3[] newVertices = new Vector3[_vertexCount];
		for (int i = 0;i<_vertexCount;i++)
		{
			Vector3 vertice = _vertices[i];
			// The phase adds the vertex's coordinate sum, so neighbouring vertices move out of
			// step; offsets never pile up because _vertices itself is never changed.
			vertice.y += Mathf.Sin(Time.time * speed+_vertices[i].x + _vertices[i].y + _vertices[i].z) * scale;
			newVertices[i] = vertice;
		}
		_mesh.vertices = newVertices;
		_mesh.RecalculateNormals();
	}
}
