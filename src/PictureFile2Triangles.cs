/*
 * Turns a picture file's 2D triangles into 3D prisms in a PolyPicture. Coordinates are scaled so
 * the width matches the definition's target width, and each colour passes through the picture's
 * colour modifiers. Then one or two prisms are built per file triangle, depending on ModelType.
 * Depth comes from the triangle's layer, either linearly in steps of 3/50 of the picture width or
 * in shrinking steps when ProgressiveZ is set. A random offset is added, fixed per figure index
 * for the length of one load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PictureFile2Triangles
{
	public enum ModelType
	{
		EachTriangleAsOneBoldTriangle,
		EachTriangleAsOneThinTriangle,
		EachTriangleAs2ThinTriangles,
		EachTriangleAs2BoldTriangles,
		/// <summary>
		/// With NotSet no switch case matches, so no triangle is added.
		/// </summary>
		NotSet
	}

	/// <summary>
	/// Drawn once per figure from 0.01 to 0.05, so every triangle of a figure shares one offset
	/// until the next load clears it.
	/// </summary>
	private Dictionary<int, float> _figuresZOffset = new Dictionary<int, float>();

	private Dictionary<int, int> _layerSubstitutionMap = new Dictionary<int, int>(50);

	private List<int> _tmpOldKeysSorted = new List<int>(50);

	private static Difference _colorInvert = new Difference(Color.white, 1f);

	public void LoadPictureFileIntoPolyPicture(PictureDef def, PictureFile pictureFile, PolyPicture pic, ModelType type)
	{
		_figuresZOffset.Clear();
		_layerSubstitutionMap.Clear();

		Dictionary<int, int> layerSubstitutionMap = getLayerSubstitutionMap(pictureFile);

		pic.Width = pictureFile.Width;
		pic.Height = pictureFile.Height;
		pic.BgColor = new Color(pictureFile.bgColorR, pictureFile.bgColorG, pictureFile.bgColorB);

		float targetWidth = def.TargetWidth;
		// E.g. target width 10 and file width 500 give 0.02, so the point (250, 100) becomes (5,
		// 2).
		float scaleFactor = targetWidth / pictureFile.Width;
		pic.Width *= scaleFactor;
		pic.Height *= scaleFactor;

		for (int i = 0; i < pictureFile.triangles.Count; i++)
		{
			PictureFileTriangle fileTriangle = pictureFile.triangles[i];

			Color color = new Color(fileTriangle.colorR, fileTriangle.colorG, fileTriangle.colorB);
			Vector2 vA = fileTriangle.a.toVector2() * scaleFactor;
			Vector2 vB = fileTriangle.b.toVector2() * scaleFactor;
			Vector2 vC = fileTriangle.c.toVector2() * scaleFactor;

			// Modifiers run in list order, each taking the previous one's output.
			for (int q = 0; q < pic.ColorModifiers.Count; ++q)
			{
				color = pic.ColorModifiers[q].GetNewColor(color);
			}

			switch (type)
			{
				case ModelType.EachTriangleAsOneBoldTriangle:
					addOneBoldTriangle(pic, vA, vB, vC, color, fileTriangle);
					break;
				case ModelType.EachTriangleAsOneThinTriangle:
					addOneThinTriangle(pic, vA, vB, vC, color, fileTriangle);
					break;
				case ModelType.EachTriangleAs2ThinTriangles:
					// No reflection or rotation is passed, so the second prism keeps the first
					// one's x and y.
					add2ThinTriangles(pic, vA, vB, vC, color, fileTriangle, false, false, 0);
					break;
				case ModelType.EachTriangleAs2BoldTriangles:
					add2BoldTriangles(pic, vA, vB, vC, color, fileTriangle, false, false, 0);
					break;
			}
		}
	}

	/// <summary>
	/// Maps each distinct layer z to its rank in ascending order, e.g. layers {7, 2, 9} give 2→0,
	/// 7→1, 9→2. It returns the shared field, so the next call overwrites the result.
	/// </summary>
	protected Dictionary<int, int> getLayerSubstitutionMap(PictureFile pictureFile)
	{
		_layerSubstitutionMap.Clear();

		for (int i = 0; i < pictureFile.triangles.Count; i++)
		{
			PictureFileTriangle triangle = pictureFile.triangles[i];
			_layerSubstitutionMap[triangle.z] = triangle.z;
		}

		_tmpOldKeysSorted.Clear();
		foreach (int key in _layerSubstitutionMap.Keys)
		{
			_tmpOldKeysSorted.Add(key);
		}
		_tmpOldKeysSorted.Sort();

		for (int i = 0; i < _tmpOldKeysSorted.Count; i++)
		{
			_layerSubstitutionMap[_tmpOldKeysSorted[i]] = i;
		}

		return _layerSubstitutionMap;
	}

	/// <summary>
	/// Sums layerIdx steps, where step i is zPerLayer / k^i raised to at least minOffset. E.g. k 2,
	/// zPerLayer 6, minOffset 1, layerIdx 3 gives 6 + 3 + 1.5 = 10.5. A layerIdx of 0 or less gives
	/// 0.
	/// </summary>
	protected float getProgressiveZ(float k, int layerIdx, float zPerLayer, float minOffset)
	{
		float res = 0;
		for (int i = 0; i < layerIdx; ++i)
		{
			float offset = zPerLayer / Mathf.Pow(k, i);
			if (offset < minOffset)
			{
				offset = minOffset;
			}
			res += offset;
		}
		return res;
	}

	/// <summary>
	/// With two or three flags, the flagged vertices move by 0.01 per layer away from the centroid,
	/// or away from the one unflagged vertex; layer 3 moves them 0.03. Fewer than two flags move
	/// nothing.
	/// </summary>
	protected void offsetXYIfNeed(ref Vector2 a, ref Vector2 b, ref Vector2 c, ref Color color, int layerIdx, bool reflectA, bool reflectB, bool reflectC)
	{
		float shift = (-layerIdx) * 0.01f;
		if (reflectA && reflectB && reflectC)
		{
			Vector2 o = (a + b + c) / 3;
			a += (o - a).normalized * shift;
			b += (o - b).normalized * shift;
			c += (o - c).normalized * shift;
		}
		else
		{
			if (reflectA && reflectB)
			{
				a += (c - a).normalized * shift;
				b += (c - b).normalized * shift;
			}
			else
			{
				if (reflectA && reflectC)
				{
					a += (b - a).normalized * shift;
					c += (b - c).normalized * shift;
				}
				else
				{
					if (reflectB && reflectC)
					{
						b += (a - b).normalized * shift;
						c += (a - c).normalized * shift;
					}
				}
			}
		}
	}

	private void addTriangle(PolyPicture pic, Vector2 a, Vector2 b, Vector2 c, float z1, float z2, Color color, int layerIdx, int figureIdx)
	{
		Vector3 f1 = new Vector3(a.x, a.y, z1);
		Vector3 f2 = new Vector3(b.x, b.y, z1);
		Vector3 f3 = new Vector3(c.x, c.y, z1);
		Vector3 b11 = new Vector3(f1.x, f1.y, z2);
		Vector3 b22 = new Vector3(f2.x, f2.y, z2);
		Vector3 b33 = new Vector3(f3.x, f3.y, z2);

		// The mesh is built around the centre of the six corners and the object is placed at that
		// centre, while setVertecies keeps the absolute corners.
		Vector3 ctr = (f1 + f2 + f3 + b11 + b22 + b33) / 6;
		Triangle tr = pic.GetUnusedTriangleFromPool();
		MeshUtils.UpdateMeshForTriangle(tr.mesh, f1 - ctr, f2 - ctr, f3 - ctr, b11 - ctr, b22 - ctr, b33 - ctr, color);
		tr.GO.transform.localPosition = ctr;
		tr.GO.transform.rotation = Quaternion.identity;
		tr.GO.transform.localScale = Vector3.one;
		tr.setVertecies(f1, f2, f3, b11, b22, b33);
		tr.LayerIdx = layerIdx;
		tr.FigureIdx = figureIdx;
		tr.Color = color;
		pic.AddNewTriangleToPicture(tr);
	}

	private void addOneBoldTriangle(PolyPicture pic, Vector2 a, Vector2 b, Vector2 c, Color color, PictureFileTriangle t)
	{
		offsetXYIfNeed(ref a, ref b, ref c, ref color, t.z, t.offsetA, t.offsetB, t.offsetC);

		// E.g. width 10 gives k 0.6; layer 0 gives d 1 and cz -0.6, and an offset of 0.03 makes
		// faces at -0.57 and 0.57, symmetric about z 0.
		float k = (3 * pic.Width) / 50;
		int d = t.z + 1;
		float cz = pic.ProgressiveZ ? -getProgressiveZ(pic.ProgressiveZ_K, d, k, 0.1f) : (-d) * k;

		if (!_figuresZOffset.ContainsKey(t.figureIndex))
		{
			_figuresZOffset[t.figureIndex] = UnityEngine.Random.Range(0.01f, 0.05f);
		}
		cz += _figuresZOffset[t.figureIndex];

		addTriangle(pic, a, b, c, cz, -cz, color, t.z, t.figureIndex);
	}

	private void addOneThinTriangle(PolyPicture pic, Vector2 a, Vector2 b, Vector2 c, Color color, PictureFileTriangle t)
	{
		// A thin slab between -d*k and -(d+1)*k; e.g. layer 2 at width 10 spans -1.2 to -1.8, and
		// only the deeper face gets the figure offset.
		float k = (3 * pic.Width) / 50;
		int d = t.z;
		float cz1 = pic.ProgressiveZ ? -getProgressiveZ(pic.ProgressiveZ_K, d, k, 1) : (-d) * k;
		float cz2 = pic.ProgressiveZ ? -getProgressiveZ(pic.ProgressiveZ_K, d + 1, k, 1f) : (-(d + 1)) * k;

		if (!_figuresZOffset.ContainsKey(t.figureIndex))
		{
			_figuresZOffset[t.figureIndex] = UnityEngine.Random.Range(0.01f, 0.05f);
		}
		cz2 += _figuresZOffset[t.figureIndex];

		addTriangle(pic, a, b, c, cz2, cz1, color, d, t.figureIndex);
	}

	private void add2ThinTriangles(PolyPicture pic, Vector2 a, Vector2 b, Vector2 c, Color color, PictureFileTriangle t, bool reflectX, bool reflectY, int rotateDegree)
	{
		float k = (3 * pic.Width) / 50;
		int d = t.z;
		float cz1 = pic.ProgressiveZ ? -getProgressiveZ(pic.ProgressiveZ_K, d, k, 1f) : (-d) * k;
		float cz2 = pic.ProgressiveZ ? -getProgressiveZ(pic.ProgressiveZ_K, d + 1, k, 1f) : (-(d + 1)) * k;

		if (!_figuresZOffset.ContainsKey(t.figureIndex))
		{
			_figuresZOffset[t.figureIndex] = UnityEngine.Random.Range(0.01f, 0.05f);
		}
		cz2 += _figuresZOffset[t.figureIndex];

		// The second prism mirrors the first across z 0 and uses the colour from the static
		// Difference modifier.
		addTriangle(pic, a, b, c, cz2, cz1, color, d, t.figureIndex);

		// The reflection flags and the rotation about the origin apply only to the mirrored copy;
		// degrees are converted to radians.
		if (reflectY)
		{
			a.y = -a.y;
			b.y = -b.y;
			c.y = -c.y;
		}
		if (reflectX)
		{
			a.x = -a.x;
			b.x = -b.x;
			c.x = -c.x;
		}
		if (rotateDegree != 0)
		{
			a = Utils.rotateVector2(a, Vector2.zero, rotateDegree * Mathf.PI / 180);
			b = Utils.rotateVector2(b, Vector2.zero, rotateDegree * Mathf.PI / 180);
			c = Utils.rotateVector2(c, Vector2.zero, rotateDegree * Mathf.PI / 180);
		}

		addTriangle(pic, a, b, c, -cz1, -cz2, _colorInvert.GetNewColor(color), d, t.figureIndex);
	}

	private void add2BoldTriangles(PolyPicture pic, Vector2 a, Vector2 b, Vector2 c, Color color, PictureFileTriangle t, bool reflectX, bool reflectY, int rotateDegree)
	{
		offsetXYIfNeed(ref a, ref b, ref c, ref color, t.z, t.offsetA, t.offsetB, t.offsetC);

		float k = (3 * pic.Width) / 50;
		// The back prism spans from 0 to -(d+1)*k; both faces take the same figure offset, so its
		// thickness stays (d+1)*k.
		float cz1 = 0;
		int d = t.z;
		float cz2 = pic.ProgressiveZ ? -getProgressiveZ(pic.ProgressiveZ_K, d + 1, k, 1) : -(d + 1) * k;

		if (!_figuresZOffset.ContainsKey(t.figureIndex))
		{
			_figuresZOffset[t.figureIndex] = UnityEngine.Random.Range(0.01f, 0.05f);
		}
		cz2 += _figuresZOffset[t.figureIndex];
		cz1 += _figuresZOffset[t.figureIndex];

		addTriangle(pic, a, b, c, cz2, cz1, color, d, t.figureIndex);

		if (reflectY)
		{
			a.y = -a.y;
			b.y = -b.y;
			c.y = -c.y;
		}
		if (reflectX)
		{
			a.x = -a.x;
			b.x = -b.x;
			c.x = -c.x;
		}
		if (rotateDegree != 0)
		{
			a = Utils.rotateVector2(a, Vector2.zero, rotateDegree * Mathf.PI / 180);
			b = Utils.rotateVector2(b, Vector2.zero, rotateDegree * Mathf.PI / 180);
			c = Utils.rotateVector2(c, Vector2.zero, rotateDegree * Mathf.PI / 180);
		}

		// The mirrored bold copy spans from -cz1 to -cz2 on the front side of z 0.
		addTriangle(pic, a, b, c, -cz1, -cz2, _colorInvert.GetNewColor(color), d, t.figureIndex);
	}
}
