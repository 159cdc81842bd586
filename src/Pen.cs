/*
 * Animates the drawing of the picture's triangles, one at a time. When no triangle is active, each
 * frame asks the PolyPicture for the next one from the pen's local position and gets its fill
 * lines. It then advances along the current line by speed times frame time. The first three lines
 * grow in three separate objects and later lines in one shared object, and each finished later
 * line updates a fan triangle in the filled-part object. Start must run before Update or stop,
 * because it creates every helper object they touch, and stop marks the triangle done and hides
 * them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Pen : MonoBehaviour
{
	private PolyPicture _currentPic;
	private Triangle _currentTriangle;
	private Vector2 _currentFillOriginVertex;
	/// <summary>
	/// Fill lines of the current triangle, cleared and refilled by GetFillLines each time a new
	/// triangle starts.
	/// </summary>
	private List<PenLine> _currentFillLines = new List<PenLine>(500);
	/// <summary>
	/// Index of the line being drawn; once it reaches Count the triangle is finished.
	/// </summary>
	private int _currentLineIndex;
	/// <summary>
	/// Distance along the current line of the last particle pair; it carries across lines so the
	/// one-unit spacing continues.
	/// </summary>
	private float _penMovement;
	private PenLine _curLine;
	private GameObject[] _triangleEdgesObjects = new GameObject[3];
	private GameObject _filledPartObject;
	private GameObject _curentLineObject;
	private GameObject _penMarker;
	public Transform cube1;
	public Transform cube2;

	// Use this for initialization
	private void Start()
	{
		_currentPic = GameObject.Find("PolyPicture").GetComponent<PolyPicture>();

		_penMarker = AddNewGameObjectToPicture(MeshUtils.CreateMeshForRectangle());

		for (int idx = 0; idx < 3; ++idx)
		{
			_triangleEdgesObjects[idx] = AddNewGameObjectToPicture(MeshUtils.CreateMeshForRectangle());
		}

		_curentLineObject = AddNewGameObjectToPicture(MeshUtils.CreateMeshForRectangle());
		_filledPartObject = AddNewGameObjectToPicture(MeshUtils.CreateMeshForTriangle());
	}

	// Update is called once per frame
	private void Update()
	{
		// Upgrades are read every frame, so a change applies in the middle of a triangle.
		float speed = Upgrades.Instance.Speed.getCurrentValue();
		float width = Upgrades.Instance.Width.getRealValue();
		bool is2xSpeed = Upgrades.Instance.Is2xSpeed;
		if (is2xSpeed)
		{
			speed *= 2;
		}
		// Returning here keeps all drawing state, so drawing resumes exactly where it paused.
		if (HUD.Instance.DoNotDraw)
		{
			return;
		}
		if (_currentTriangle == null)
		{
			// find next triangle
			_currentTriangle = _currentPic.GetNextTriangleToDraw(transform.localPosition);
			if (_currentTriangle != null)
			{
				_currentTriangle.IsInProgress = true;
				_currentFillLines.Clear();
				// The returned vertex is the shared corner of every filled-part triangle built
				// below.
				_currentFillOriginVertex = _currentTriangle.GetFillLines(_currentFillLines, width);
				_currentLineIndex = 0;
				_curLine = _currentFillLines[_currentLineIndex];

				cube1.gameObject.SetActive(true);
				cube2.gameObject.SetActive(true);
			}
		}
		if (_currentTriangle != null && _currentLineIndex < _currentFillLines.Count)
		{
			float dist = speed * Time.deltaTime;
			// Clamped to the line length, so a fast frame stops at the line's end and the rest of
			// that frame's distance is not carried into the next line.
			_curLine.movedDist = Math.Min(_curLine.length, _curLine.movedDist + dist);
			float firstZ = _currentTriangle._a.z;
			float secondZ = _currentTriangle._a2.z;
			float penSpeed = Upgrades.Instance.Speed.getCurrentValue() - 5;

			float dotDist = 1f;
			float curDist = _penMovement + dotDist;
			// Emits one particle pair per whole unit of travel, one on each z face; e.g.
			// _penMovement 2 and movedDist 4.3 emit at 3 and 4.
			while (curDist <= _curLine.movedDist)
			{
				Vector2 curPos = _curLine.a + _curLine.dir * curDist;
				HUD.Instance.particles.AddParticles(_currentPic.transform.TransformPoint(new Vector3(curPos.x, curPos.y, firstZ)),
													 _currentTriangle.Color, width, is2xSpeed, penSpeed);

				HUD.Instance.particles.AddParticles(_currentPic.transform.TransformPoint(new Vector3(curPos.x, curPos.y, secondZ)),
													 _currentTriangle.Color, width, is2xSpeed, penSpeed);

				_penMovement = curDist;
				curDist += dotDist;
			}

			Vector2 toPos = _curLine.a + _curLine.dir * _curLine.movedDist;
			// Runs from 0 to 1 along the line and blends the start normal an into the end normal
			// bn, so the strip's far edge turns as it grows.
			float movedDistFactor = _curLine.movedDist / _curLine.length;
			GameObject targetObject = null;
			if (_currentLineIndex < 3)
			{
				targetObject = _triangleEdgesObjects[_currentLineIndex];
			}
			else
			{
				targetObject = _curentLineObject;
			}
			if (!targetObject.activeSelf)
			{
				targetObject.SetActive(true);
			}
			MeshUtils.UpdateMeshForRectangle(targetObject.GetComponent<MeshFilter>().mesh,
											 _curLine.a,
											 toPos,
											 toPos + (_curLine.an * (1 - movedDistFactor) + _curLine.bn * movedDistFactor) * width,
											 _curLine.a + _curLine.an * width,
											 firstZ,
											 secondZ,
											 _currentTriangle.Color);

			// Same point as the rectangle's third corner, so the pen sits at the middle of the
			// strip's leading edge at z 0.
			Vector2 endPenPos = toPos + (_curLine.an * (1 - movedDistFactor) + _curLine.bn * movedDistFactor) * width;
			transform.localPosition = new Vector3((toPos.x + endPenPos.x) * 0.5f, (toPos.y + endPenPos.y) * 0.5f, 0);
			cube1.localPosition = new Vector3(cube1.localPosition.x, cube1.localPosition.y, firstZ - cube1.localScale.z * 0.5f);
			// cube2 takes cube1's x and y, so both cubes share one spot, one outside each z face.
			cube2.localPosition = new Vector3(cube1.localPosition.x, cube1.localPosition.y, secondZ + cube2.localScale.z * 0.5f);

			// Capped at 1, so widths above 1 no longer enlarge the cubes.
			float curCubeScale = Math.Min(1, width);
			cube1.localScale = new Vector3(curCubeScale, curCubeScale, curCubeScale);
			cube2.localScale = new Vector3(curCubeScale, curCubeScale, curCubeScale);

			// when line is done
			if (_curLine.movedDist >= _curLine.length)
			{
				// Only lines from index 3 on add fill: a triangle from the origin vertex to the
				// finished line's two ends, on both z faces.
				if (_currentLineIndex >= 3)
				{
					if (!_filledPartObject.activeSelf)
					{
						_filledPartObject.SetActive(true);
					}
					Vector3 aLeft = new Vector3(_currentFillOriginVertex.x, _currentFillOriginVertex.y, firstZ);
					Vector3 bLeft = new Vector3(_curLine.a.x, _curLine.a.y, firstZ);
					Vector3 cLeft = new Vector3(_curLine.b.x, _curLine.b.y, firstZ);
					Vector3 aRight = new Vector3(_currentFillOriginVertex.x, _currentFillOriginVertex.y, secondZ);
					Vector3 bRight = new Vector3(_curLine.a.x, _curLine.a.y, secondZ);
					Vector3 cRight = new Vector3(_curLine.b.x, _curLine.b.y, secondZ);
					MeshUtils.UpdateMeshForTriangle(_filledPartObject.GetComponent<MeshFilter>().mesh,
													aLeft, bLeft, cLeft, aRight, bRight, cRight, _currentTriangle.Color);
				}
				// E.g. length 2.5 with particles at 1 and 2 leaves -0.5, so the next line's first
				// particle lands at 0.5.
				_penMovement -= _curLine.length;
				_currentLineIndex++;
				if (_currentLineIndex < _currentFillLines.Count)
				{
					_curLine = _currentFillLines[_currentLineIndex];
				}
			}
			// Finished lines over total, e.g. 5 of 20 gives 0.25.
			_currentTriangle.Progress = Math.Min(1, _currentLineIndex / (float)_currentFillLines.Count);

			// when triangle is done
			if (_currentLineIndex >= _currentFillLines.Count)
			{
				stop();
			}
		}
	}

	/// <summary>
	/// Marks the triangle done only if one is active, but hides the helper objects in every case
	/// and empties the line list.
	/// </summary>
	public void stop()
	{
		if (_currentTriangle != null)
		{
			_currentTriangle.IsDone = true;
			_currentTriangle = null;
		}

		for (int idx = 0; idx < _triangleEdgesObjects.Length; ++idx)
		{
			_triangleEdgesObjects[idx].SetActive(false);
		}
		_curentLineObject.SetActive(false);
		_filledPartObject.SetActive(false);
		_penMarker.SetActive(false);
		cube1.gameObject.SetActive(false);
		cube2.gameObject.SetActive(false);

		_currentFillLines.Clear();
	}

	/// <summary>
	/// The picture's rotation is set to identity while the child is parented so the child's local
	/// rotation is identity, then restored. The object starts inactive at the picture's origin.
	/// </summary>
	public GameObject AddNewGameObjectToPicture(Mesh mesh)
	{
		Quaternion rotation = _currentPic.transform.rotation;
		_currentPic.transform.rotation = Quaternion.identity;
		GameObject gameObject = new GameObject();
		gameObject.transform.SetParent(_currentPic.transform);
		gameObject.transform.localPosition = Vector3.zero;
		_currentPic.transform.rotation = rotation;
		MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
		meshFilter.mesh = mesh;
		MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
		meshRenderer.material = _currentPic.material;
		gameObject.SetActive(false);
		return gameObject;
	}
}
