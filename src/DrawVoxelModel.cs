/*
 * Reveals a voxel model piece by piece. Start hides every child mesh, and Update shows one more
 * child, in child order, every 0.25 s.
 */
using UnityEngine;


using UnityEngine.UI;

public class DrawVoxelModel : MonoBehaviour {
	float _time = 0;
	int _drawIndex = 0;
	
	// Use this for initialization
	void Start () 
	{
		//имитрую скорость пера художника
		foreach (Transform child in transform)
		{
			print("Foreach loop: " + child);
			MeshRenderer item3dPart = child.GetComponent<MeshRenderer> ();
			item3dPart.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		_time += Time.deltaTime;
	
		if (_drawIndex < transform.childCount && _time > 0.25f)
		{
			MeshRenderer item3dPart = transform.GetChild(_drawIndex).GetComponent<MeshRenderer> ();
			item3dPart.enabled = true;
			// Subtracting instead of zeroing carries leftover time forward. At most one piece
			// appears per frame, so 10 children take about 2.5 s.
			_time -= 0.25f;
			_drawIndex++;
		}
	}
}
