/*
 * A stroke segment from a to b with its length and unit direction; the direction is zero when a
 * equals b. an and bn are stored as given.
 */
using UnityEngine;

public class PenLine
{
	public Vector2 a;
	public Vector2 b;
	public Vector2 dir;
	public Vector2 an;
	public Vector2 bn;
	public float length;
	public float movedDist;

	public PenLine(Vector2 a, Vector2 b, Vector2 an, Vector2 bn)
	{
		this.a = a;
		this.b = b;
		this.an = an;
		this.bn = bn;
		Vector2 d = b - a;
		length = d.magnitude;
		dir = length > 0 ? d / length : Vector2.zero;
	}
}
