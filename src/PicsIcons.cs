/*
 * Builds a horizontal strip of picture icons in Start, one for each entry of the picture list,
 * spaced 115 units apart. An icon shows its own sprite once its picture has sold at least once;
 * otherwise it uses the unseen or locked template, depending on the unlock count. The "pic_icon"
 * tag marks icons that already show their real sprite, and updateUnlockedIcons and
 * onTopPanelArrowClick both rely on it. The arrow toggles the strip, moves the top panel 110
 * units, and scrolls toward the leading run of tagged icons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PicsIcons : MonoBehaviour
{
	public Image lockedPic;
	public Image notSeenPic;
	public Image seenPic;
	private List<Image> _icons = new List<Image>();
	private Transform _content;
	private Transform _arrow;
	private AssetBundle _iconsAssets;
	private bool _picsShown = false;
	private string picIconTag = "pic_icon";

	// Use this for initialization
	private void Start()
	{
		// The bundle is kept in a field because updatePicIcon loads sprites from it later by
		// picture name.
		_iconsAssets = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "pic_icons"));
		_content = transform.Find("Viewport/Content");
		_arrow = transform.Find("Button/Arrow");

		// One 115-wide slot per picture; the anchored x of 55 + 115 * idx puts icon 2 at 285.
		float contentWidth = 115 * LevelsAndPictures.Instance.AllPictures.Count;
		RectTransform contentRect = _content.GetComponent<RectTransform>();
		contentRect.sizeDelta = new Vector2(contentWidth, contentRect.sizeDelta.y);

		for (int idx = 0; idx < LevelsAndPictures.Instance.AllPictures.Count; ++idx)
		{
			PictureDef pic = LevelsAndPictures.Instance.AllPictures[idx];
			int soldCount = UserProgress.Instance.getSoldCount(pic.Name);
			Image icon = null;
			if (soldCount > 0)
			{
				icon = Instantiate(seenPic, Vector3.zero, Quaternion.identity).GetComponent<Image>();
				icon.sprite = _iconsAssets.LoadAsset<Sprite>(pic.Name);
				icon.tag = picIconTag;
			}
			else
			{
				// Unlocking follows list order: an index below the unlocked count counts as
				// unlocked.
				bool unlocked = idx < LevelsAndPictures.Instance.getUnlockedPictureCount();
				icon = Instantiate(unlocked ? notSeenPic : lockedPic, Vector3.zero, Quaternion.identity).GetComponent<Image>();
			}
			icon.transform.SetParent(_content);
			icon.rectTransform.anchoredPosition = new Vector3(55 + 115 * idx, 0, 0);
			icon.rectTransform.anchorMin = new Vector2(0, 0.5f);
			icon.rectTransform.anchorMax = new Vector2(0, 0.5f);
			icon.rectTransform.localScale = new Vector3(1, 1, 1);

			_icons.Add(icon);
		}

		// The strip stays hidden until the first arrow click.
		_content.gameObject.SetActive(false);
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void updateUnlockedIcons()
	{
		// Gives the unseen sprite to unlocked icons not yet tagged; the loop indexes _icons by the
		// unlock count, so that count must not exceed the number of icons.
		for (int idx = 0; idx < LevelsAndPictures.Instance.getUnlockedPictureCount(); ++idx)
		{
			if (!_icons[idx].tag.Equals(picIconTag))
			{
				_icons[idx].sprite = notSeenPic.sprite;
			}
		}
	}

	public void updatePicIcon(PolyPicture pic)
	{
		int idx = LevelsAndPictures.Instance.getPictureIndex(pic.PicName);
		// Tagging here keeps updateUnlockedIcons from replacing the real sprite later.
		_icons[idx].sprite = _iconsAssets.LoadAsset<Sprite>(pic.PicName);
		_icons[idx].tag = picIconTag;
	}

	public void onTopPanelArrowClick()
	{
		_picsShown = !_picsShown;
		if (_picsShown)
		{
			_arrow.Rotate(Vector3.right, 180);
			HUD.Instance.topPanel.localPosition = new Vector3(HUD.Instance.topPanel.localPosition.x, HUD.Instance.topPanel.localPosition.y - 110, HUD.Instance.topPanel.localPosition.z);
			// pos ends as the last index of the leading run of tagged unlocked icons, or 0 if the
			// first icon is untagged.
			int pos = 0;
			for (int i = 0; i < LevelsAndPictures.Instance.getUnlockedPictureCount(); i++)
			{
				if(_icons[i].tag.Equals(picIconTag)) {
					pos = i;
				} else {
					break;
				}
			}
			if (pos < 4)
			{
				_content.localPosition = new Vector3(0, _content.localPosition.y, _content.localPosition.z);
			}
			else
			{
				// E.g. pos 6 uses icon 3 at x 400, so the content moves to x -400.
				_content.localPosition = new Vector3(-_icons[pos - 3].rectTransform.anchoredPosition.x, _content.localPosition.y, _content.localPosition.z);
			}
		}
		else
		{
			HUD.Instance.topPanel.localPosition = new Vector3(HUD.Instance.topPanel.localPosition.x, HUD.Instance.topPanel.localPosition.y + 110, HUD.Instance.topPanel.localPosition.z);
			_arrow.Rotate(Vector3.right, -180);
		}
		// Content visibility follows the toggle, and the two ±180 rotations flip the arrow back
		// and forth.
		_content.gameObject.SetActive(_picsShown);
	}
}
