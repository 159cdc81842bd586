/*
 * Builds closed, single-coloured prism meshes: a triangle or a quadrilateral face at two depths,
 * joined by side quads that are two triangles each. The Create methods return empty meshes, which
 * the Update methods then fill.
 */
using UnityEngine;

public static class MeshUtils
{
	public static Mesh CreateMeshForTriangle()
	{
		return new Mesh();
	}

	public static Mesh CreateMeshForRectangle()
	{
		return new Mesh();
	}

	public static void UpdateMeshForTriangle(Mesh mesh, Vector3 f1, Vector3 f2, Vector3 f3, Vector3 b1, Vector3 b2, Vector3 b3, Color color)
	{
		// Vertices go in before triangles, because Unity rejects indices beyond the current vertex
		// count.
		mesh.vertices = new Vector3[] { f1, f2, f3, b1, b2, b3 };
		// The front face comes first, then the back face in reversed winding so that it faces the
		// other way, then one quad per edge between matching front and back corners.
		mesh.triangles = new int[]
		{
			0, 1, 2,
			5, 4, 3,
			0, 3, 4, 0, 4, 1,
			1, 4, 5, 1, 5, 2,
			2, 5, 3, 2, 3, 0
		};
		mesh.colors = fillColors(6, color);
	}

	public static void UpdateMeshForRectangle(Mesh mesh, Vector2 a, Vector2 b, Vector2 c, Vector2 d, float z1, float z2, Color color)
	{
		mesh.vertices = new Vector3[]
		{
			new Vector3(a.x, a.y, z1), new Vector3(b.x, b.y, z1), new Vector3(c.x, c.y, z1), new Vector3(d.x, d.y, z1),
			new Vector3(a.x, a.y, z2), new Vector3(b.x, b.y, z2), new Vector3(c.x, c.y, z2), new Vector3(d.x, d.y, z2)
		};
		mesh.triangles = new int[]
		{
			0, 1, 2, 0, 2, 3,
			4, 6, 5, 4, 7, 6,
			0, 4, 5, 0, 5, 1,
			1, 5, 6, 1, 6, 2,
			2, 6, 7, 2, 7, 3,
			3, 7, 4, 3, 4, 0
		};
		mesh.colors = fillColors(8, color);
	}

	private static Color[] fillColors(int count, Color color)
	{
		Color[] colors = new Color[count];
		for (int i = 0; i < count; i++)
		{
			colors[i] = color;
		}
		return colors;
	}
}
