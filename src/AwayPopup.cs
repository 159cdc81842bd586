/*
 * Shows the offline-earnings popup when the player returns. It works out the earnings for the time
 * away and a count of pictures drawn, fills in the localized text, and pays both out on collect,
 * doubled if the player watches a rewarded ad. While the popup is open, Update keeps the double
 * button in step with ad readiness and places a cross-promo video once one has loaded; Hide
 * removes it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

using TinyLocalization;

public class AwayPopup : MonoBehaviour {

	public Animator popupContent;
	public Text earnings;
	public Button doubleItButton;
	public Image CrossPromoPlaceholder;

	private double _toCollect;
	private int _drawnPics;

    bool promoShown = false;

    // Use this for initialization
    void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{ 
        doubleItButton.interactable = AdsManager.Instance.CanWeShowRewarded();

        if (AdsManager.Instance.IsCrossPromoLoaded && !promoShown)
        {
            float PointsWidth = AdsManager.GetScreenPointsWidth();
            float PointsHeight = AdsManager.GetScreenPointsHeight();

            int size = 120;
            // Centres a 120-point square horizontally at 65% of the screen height. A
            // 375-point-wide screen gives x = 127.5, which the cast turns into 127.
            float x = PointsWidth * 0.5f - size * 0.5f;
            float y = PointsHeight * 0.65f;

            Debug.Log(string.Format("-----SCR----- {0}x{1}", PointsWidth, PointsHeight));
            AlvaraPromoUnity.showWindowVideoViewWithOrigin_X((int)x, (int)y, size, size, 0);
            promoShown = true;
        }
    }

	public void ShowAsAwayPopup(float awayTimeInSeconds)
	{
		if (awayTimeInSeconds < 60)
			return;

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("away_time", awayTimeInSeconds);
		
		gameObject.SetActive(true);

		// One picture per 120 seconds, with halves rounded to even: 180 s gives 1.5 and rounds to
		// 2, and 300 s gives 2.5 and also rounds to 2.
		_drawnPics = (int)Math.Round(awayTimeInSeconds / 120f);
    
		_toCollect = GetAwayEarnings(awayTimeInSeconds);

		var localize = earnings. GetComponent<Localize> ();
		localize.SetStringParameter("count", _drawnPics.ToString ());
		localize.SetStringParameter("earnings", Utils.getMoneyStringShort (_toCollect));

		popupContent.Play("LevelUpShow");

		doubleItButton.gameObject.SetActive(true);

		TORVONO.FlurryAnalytics.Instance.LogEvent("offline_show");
	}

	/// <summary>
	/// Pays the reward rate for every second away, capped at half the summed next-level prices of
	/// the five upgrades. After 28800 s or more, the payout is also floored at a quarter of that
	/// sum. With rate 1, 30000 s and a sum of 10000, the result is min(30000, 5000) = 5000.
	/// </summary>
	public static double GetAwayEarnings(float awayTimeInSeconds)
	{
		double toCollect = Upgrades.Instance.getRewardPerSecond() * awayTimeInSeconds;
        
		float maxPriceAvailable = Upgrades.Instance.Pens.getNextLevelPrice() + Upgrades.Instance.Speed.getNextLevelPrice() + Upgrades.Instance.Width.getNextLevelPrice() + Upgrades.Instance.Reward.getNextLevelPrice() + Upgrades.Instance.Sell.getNextLevelPrice();
		toCollect = Math.Min(toCollect, maxPriceAvailable * 0.5);
		if (awayTimeInSeconds >= 28800f)
		{
			toCollect = Math.Max(toCollect, maxPriceAvailable*0.25f);
		}

		return toCollect;
	}

	public void Hide()
	{
		gameObject.SetActive(false);

        if (promoShown)
        {
            AlvaraPromoUnity.removeWindowVideo();
        }

        promoShown = false;
    }

	public void OnDoubleItClick()
	{
		TORVONO.FlurryAnalytics.Instance.LogEvent("offline_click");

		if (AdsManager.Instance.CanWeShowRewarded ())
		{
			AdsManager.Instance.ShowRewarded(delegate (bool shouldReward) 
				{
					if (shouldReward)
					{
						_toCollect *= 2;
					}
					OnCollectClick();
				});
		}
	}

	public void OnCollectClick()
	{
		Hide ();
		UserProgress.Instance.Money += _toCollect;

		Level currentLevel = LevelsAndPictures.Instance.getCurrentLevel();

		currentLevel.addValue(_drawnPics);
		bool canLevelUp = (currentLevel.CurrentValue >=  currentLevel.LevelUpValue);
		// The level-up popup appears only if the added pictures reach the threshold and the
		// current level is not the last one.
		canLevelUp = canLevelUp && (currentLevel.LevelIndex < LevelsAndPictures.Instance.AllPictures.Count-1);
		if (canLevelUp) {
			HUD.Instance.levelUp.Show();
		}
	}
}
