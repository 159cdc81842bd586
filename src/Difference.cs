/*
 * Moves a colour toward its per-channel absolute difference from a fixed colour by a Lerp
 * fraction, and keeps the original alpha.
 */
using UnityEngine;

public class Difference : IColorModifier
{
	private Color _color;
	private float _amount;

	public Difference(Color color, float amount)
	{
		_color = color;
		_amount = amount;
	}

	public Color GetNewColor(Color c)
	{
		Color d = new Color(Mathf.Abs(_color.r - c.r), Mathf.Abs(_color.g - c.g), Mathf.Abs(_color.b - c.b), c.a);
		return Color.Lerp(c, d, _amount);
	}
}
