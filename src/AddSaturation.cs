/*
 * Raises a colour's HSV saturation by a fixed amount, capped at 1, and keeps its hue, value and
 * alpha.
 */
using UnityEngine;

public class AddSaturation : IColorModifier
{
	private float _amount;

	public AddSaturation(float amount)
	{
		_amount = amount;
	}

	public Color GetNewColor(Color c)
	{
		float h, s, v;
		Color.RGBToHSV(c, out h, out s, out v);
		Color result = Color.HSVToRGB(h, Mathf.Min(1f, s + _amount), v);
		result.a = c.a;
		return result;
	}
}
