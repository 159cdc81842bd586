/*
 * The level-up popup: its button levels up, which unlocks the next picture in the gallery.
 */
using UnityEngine;

public class LevelUpPopup : MonoBehaviour
{
	public Animator popupContent;

	public void Show()
	{
		gameObject.SetActive(true);
		popupContent.Play("LevelUpShow");
	}

	public void OnLevelUpClick()
	{
		LevelsAndPictures.Instance.levelUp();
		HUD.Instance.picsIcons.updateUnlockedIcons();
		gameObject.SetActive(false);
	}
}
