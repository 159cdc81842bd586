/*
 * Shared helpers: a short money format, a percentage roll, point-to-segment and point-to-line
 * distances, and rotation about a point.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Utils
{
	private static readonly string[] _suffixes = { "K", "M", "B", "T" };

	public static string getMoneyStringShort(double value)
	{
		if (value < 1000)
		{
			// Values below 1000, including negatives, are floored and shown with no suffix.
			return Math.Floor(value).ToString("0", CultureInfo.InvariantCulture);
		}

		int idx = -1;
		// Divides by 1000 once per suffix, stopping at T. For example, 1234567 becomes 1.23M
		// (floored, not rounded), and 5e15 becomes 5000T.
		while (value >= 1000 && idx < _suffixes.Length - 1)
		{
			value /= 1000;
			idx++;
		}

		// The tiny offset stops a value such as 1.23, stored as 1.2299999, from flooring to 1.22.
		double shown = Math.Floor(value * 100 + 1e-6) / 100;
		return shown.ToString("0.##", CultureInfo.InvariantCulture) + _suffixes[idx];
	}

	public static bool probability(float percent)
	{
		// A percent of 0 or below is never true.
		return UnityEngine.Random.Range(0f, 100f) < percent;
	}

	public static float distanceBetweePointAndSegment(Vector2 a, Vector2 b, Vector2 p)
	{
		Vector2 ab = b - a;
		float len2 = ab.sqrMagnitude;
		if (len2 <= 0)
		{
			return (p - a).magnitude;
		}
		// t is clamped to 0..1, so a point beyond an end is measured to that end.
		float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / len2);
		return (p - (a + ab * t)).magnitude;
	}

	public static float distanceBetweePointAndInfinityLine(Vector2 a, Vector2 b, Vector2 p)
	{
		Vector2 ab = b - a;
		float len = ab.magnitude;
		if (len <= 0)
		{
			return (p - a).magnitude;
		}
		// The cross product divided by the length gives the perpendicular distance. A zero-length
		// line falls back to the distance from a.
		return Mathf.Abs(ab.x * (p.y - a.y) - ab.y * (p.x - a.x)) / len;
	}

	public static Vector2 rotateVector2(Vector2 v, Vector2 center, float radians)
	{
		float sin = Mathf.Sin(radians);
		float cos = Mathf.Cos(radians);
		Vector2 d = v - center;
		// A standard rotation about center; a positive angle turns counterclockwise when y points
		// up.
		return new Vector2(center.x + d.x * cos - d.y * sin, center.y + d.x * sin + d.y * cos);
	}
}
