/*
 * The game's controller: holds the scene's HUD parts for the other scripts, starts the ads, shows
 * the money and the bonus button, and shows the away popup for the time the game was closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
	public static HUD Instance;

	public Purchaser purchaser;
	public Transform help;
	public Transform topPanel;
	public Text money;
	public Bonus bonus;
	public BonusPopup bonusPopup;
	public AwayPopup awayPopup;
	public PicsIcons picsIcons;
	public SellPicture sellPicture;
	public LevelUpPopup levelUp;
	public Particles particles;
	public Button noAdsButton;

	/// <summary>
	/// A popup covers the game: pens and boosters wait.
	/// </summary>
	public bool DoNotDraw
	{
		get
		{
			return bonusPopup.gameObject.activeSelf || awayPopup.gameObject.activeSelf ||
				sellPicture.gameObject.activeSelf || levelUp.gameObject.activeSelf;
		}
	}

	public bool IsIPnoneX
	{
		get { return (float)Screen.height / Screen.width > 2; }
	}

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		AdsManager.Instance.Init();
		UpdateUIForNoAds();
		ShowAwayPopup();
	}

	void Update()
	{
		AdsManager.Instance.Update();

		money.text = "$" + Utils.getMoneyStringShort(UserProgress.Instance.Money);

		if (bonus.shouldShow())
		{
			bonus.Show();
		}
	}

	public void UpdateUIForNoAds()
	{
		noAdsButton.gameObject.SetActive(!UserProgress.Instance.GetNoAds());
	}

	void ShowAwayPopup()
	{
		// The first run has no closing time to count from.
		if (UserProgress.Instance.LastClosedTime == DateTime.MinValue)
			return;

		awayPopup.ShowAsAwayPopup((float)(DateTime.Now - UserProgress.Instance.LastClosedTime).TotalSeconds);
	}

	void SaveClosedTime()
	{
		UserProgress.Instance.LastClosedTime = DateTime.Now;
		UserProgress.Instance.SaveToDisk();
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
			SaveClosedTime();
		else
			ShowAwayPopup();
	}

	void OnApplicationQuit()
	{
		SaveClosedTime();
	}
}
