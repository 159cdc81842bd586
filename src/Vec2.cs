/*
 * A serializable pair of floats that converts to a Unity Vector2.
 */
using System;
using UnityEngine;

[Serializable]
public struct Vec2
{
	public float x;
	public float y;

	public Vec2(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	public Vector2 toVector2()
	{
		return new Vector2(x, y);
	}
}
