/*
 * One coloured prism of a picture: its six corners, centre, front-face area and drawing state,
 * along with the GameObject, mesh and renderer that display it. GetFillLines turns the front
 * triangle into pen strokes, the outline first and then parallel back-and-forth lines.
 * EstimateFillTime gives a duration from the same outline length and area.
 */
using System.Collections.Generic;
using UnityEngine;

public class Triangle
{
	public GameObject GO;
	public Mesh mesh;
	public MeshRenderer meshRenderer;

	public Vector3 _a;
	public Vector3 _b;
	public Vector3 _c;
	public Vector3 _a2;
	public Vector3 _b2;
	public Vector3 _c2;
	public Vector3 Center;
	public float Area;

	public Color Color;
	public int LayerIdx;
	public int FigureIdx;
	public float Progress;
	public bool IsInProgress;
	public bool IsDone;
	public bool IsVisible;
	public float distanceFromPoint;

	public Vector3 PhysicsVelocity;
	public Vector3 PhysicsRotationVelocity;
	public float PhysicsDelay;

	public Triangle(GameObject go)
	{
		GO = go;
	}

	public void setVertecies(Vector3 f1, Vector3 f2, Vector3 f3, Vector3 b1, Vector3 b2, Vector3 b3)
	{
		_a = f1;
		_b = f2;
		_c = f3;
		_a2 = b1;
		_b2 = b2;
		_c2 = b3;
		// The centre averages all six corners. Area is half the 2D cross product of two front
		// edges, using only x and y.
		Center = (f1 + f2 + f3 + b1 + b2 + b3) / 6;
		Area = Mathf.Abs((f2.x - f1.x) * (f3.y - f1.y) - (f3.x - f1.x) * (f2.y - f1.y)) * 0.5f;
	}

	public Vector2 GetFillLines(List<PenLine> lines, float width)
	{
		Vector2 a = _a;
		Vector2 b = _b;
		Vector2 c = _c;

		// The outline comes first: each edge, with unit directions from its two ends toward the
		// third corner.
		lines.Add(new PenLine(a, b, (c - a).normalized, (c - b).normalized));
		lines.Add(new PenLine(b, c, (a - b).normalized, (a - c).normalized));
		lines.Add(new PenLine(c, a, (b - c).normalized, (b - a).normalized));

		// fill from the vertex opposite the longest side
		float ab = (b - a).magnitude;
		float bc = (c - b).magnitude;
		float ca = (a - c).magnitude;
		// The apex starts at a, opposite bc, and the longest side decides the final apex. For
		// example, ab 3, bc 4 and ca 5 give v = b. When ca ties with bc, ca wins.
		Vector2 v = a, p = b, q = c;
		float side = bc;
		if (ca >= side && ca >= ab)
		{
			v = b; p = c; q = a; side = ca;
		}
		else if (ab >= side)
		{
			v = c; p = a; q = b; side = ab;
		}

		// h is the apex's height over the longest side. For example, h 2.5 and width 1 give 3
		// strokes, at fractions 0.4, 0.8 and 1. A zero height or width gives a single stroke at
		// the far side.
		float h = side > 0 ? 2 * Area / side : 0;
		int n = (h > 0 && width > 0) ? Mathf.CeilToInt(h / width) : 1;
		if (n < 1)
		{
			n = 1;
		}
		for (int k = 1; k <= n; k++)
		{
			float s = h > 0 ? Mathf.Min(1f, k * width / h) : 1f;
			Vector2 from = v + (p - v) * s;
			Vector2 to = v + (q - v) * s;
			// Every second stroke runs backward, so the pen zigzags without jumping.
			if (k % 2 == 0)
			{
				Vector2 tmp = from;
				from = to;
				to = tmp;
			}
			lines.Add(new PenLine(from, to, (v - from).normalized, (v - to).normalized));
		}

		return v;
	}

	public float EstimateFillTime(float width, float speed)
	{
		Vector2 a = _a;
		Vector2 b = _b;
		Vector2 c = _c;
		float perimeter = (b - a).magnitude + (c - b).magnitude + (a - c).magnitude;
		// The outline length plus area divided by width (roughly the fill strokes' length), all
		// divided by speed. For example, perimeter 12, area 6, width 1 and speed 2 give 9.
		return (perimeter + Area / width) / speed;
	}
}
