/*
 * Declares a contract that maps a given Color to a new Color.
 */
using UnityEngine;

public interface IColorModifier {
	Color GetNewColor(Color c);
}
