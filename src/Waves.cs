/*
 * Animates a mesh as waves by raising and lowering each vertex with a sine of time and its own
 * coordinates. Normals are recomputed every frame so lighting follows the surface.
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
	
    Mesh mesh;

    public void Start()
    {
    	mesh = GetComponent<MeshFilter>().mesh;
        // The original positions are kept as the base, so offsets never accumulate across frames.
        _vertices = mesh.vertices;
        _vertexCount = _vertices.Length;
    }

    public void Update()
    {
        Vector3[] vertices = new Vector3[_vertexCount];

        for (int i = 0; i < _vertexCount; i++)
        {
	        Vector3 vertex = _vertices[i];
	        // Summing x, y and z gives each vertex its own phase; scale is the peak height and
	        // speed the time rate.
	        vertex.y += Mathf.Sin(Time.time * speed + _vertices[i].x + _vertices[i].y + _vertices[i].z) * scale;
	        vertices[i] = vertex;
        }

        mesh.vertices = vertices;

        mesh.RecalculateNormals();
    }
}
