/*
 * Drives the floating bonus button. shouldShow decides when it may appear, and Show starts a
 * 5-second countdown shown by the progress fill. A tap picks a random message and a cash sum based
 * on upgrade prices, then opens BonusPopup through the HUD.
 */
using UnityEngine;

using UnityEngine.UI;
using System;
using TinyLocalization;
public class Bonus : MonoBehaviour {

	public Image progress;

	private float visibleTime;

	private float showTime = 5.0f; //отображение в экране
	private float timeBeforeBonusDecision = 10; //через сколько бонус решит можно ли его показать

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
		visibleTime += Time.deltaTime;
		// The fill runs from 1 down to 0 over showTime, so 2.5 s visible gives 0.5.
		progress.fillAmount = Mathf.Max(0, 1 - visibleTime / showTime);
		if (visibleTime >= showTime)
		{
			Hide();
		}
	}

	public bool shouldShow()
	{
		if (LevelsAndPictures.Instance.CurrentLevel == 0)
			return false;

		if (IsVisible ())
			return false;

		// After five free bonuses the popup only offers collecting through an ad, so the bonus is
		// held back while no rewarded ad is ready.
		if (UserProgress.Instance.getIntForKey ("FreeBonusCount") >= 5) {
			if (!AdsManager.Instance.CanWeShowRewarded ()) {
				return false;
			}
		}

		// The countdown advances only on calls that pass the checks above. It pauses at level 0,
		// while the button is visible, and while waiting for an ad. The first decision comes after
		// 10 s and later ones every 30 s, each with a 50% chance.
		timeBeforeBonusDecision -= Time.deltaTime;
		if (timeBeforeBonusDecision > 0)
			return false;

		timeBeforeBonusDecision = 30;

        return Utils.probability(50);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		visibleTime = 0;
		progress.fillAmount = 1;

		TORVONO.FlurryAnalytics.Instance.LogEvent("bonus_show");
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}

	bool IsVisible()
	{
		return gameObject.activeSelf;
	}

	public void OnClick()
	{
		Hide ();

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("bonus_tap", 1);

		TORVONO.FlurryAnalytics.Instance.LogEvent("bonus_click");

		string[] messages = new string[8];

		if (Application.systemLanguage == SystemLanguage.Chinese ||
			Application.systemLanguage == SystemLanguage.ChineseSimplified ||
			Application.systemLanguage == SystemLanguage.ChineseTraditional ||
			LocalizationManager.CurrentLanguage.code == "zh" )
		{
			messages[0] = "小意思，钱不是问题";
			messages[1] = "你的模型被用在了手游里！";
			messages[2] = "你的一个模型被用在了电影里！";
			messages[3] = "你给大公司做了个LOGO";
			messages[4] = "你抽到了一些假钱";
			messages[5] = "和动画工作室签了一张新合同";
			messages[6] = "哇塞，你获得了卡耐基艺术奖";
			messages[7] = "艺术馆的一些小报酬";
		}
		else
		{
			messages[0] = "mere trifle,\nmoney for nothing";
			messages[1] = "your models were\nused in a mobile game!";
			messages[2] = "one of your models\nwas used in a movie!";
			messages[3] = "you made a logo for\na big corporation";
			messages[4] = "you draw some\nfake money";
			messages[5] = "new contract with\nanimation studio";
			messages[6] = "wow, you get a\nCarnegie art award";
			messages[7] = "bonus from an\nart gallery";
		}

		// Integer Random.Range excludes the upper bound, so the index is 0 to 7.
		string message = messages[UnityEngine.Random.Range(0,messages.Length)];

		float maxPriceAvailable = 0;
		maxPriceAvailable = Mathf.Max(maxPriceAvailable, Upgrades.Instance.Pens.getNextLevelPrice());
		maxPriceAvailable = Mathf.Max(maxPriceAvailable, Upgrades.Instance.Speed.getNextLevelPrice());
		maxPriceAvailable = Mathf.Max(maxPriceAvailable, Upgrades.Instance.Width.getNextLevelPrice());
		maxPriceAvailable = Mathf.Max(maxPriceAvailable, Upgrades.Instance.Reward.getNextLevelPrice());
        maxPriceAvailable = Mathf.Max(maxPriceAvailable, Upgrades.Instance.Sell.getNextLevelPrice());

        // Float Random.Range includes both ends. With the highest next-level price at 1000, the
        // bonus is 25 to 150.
        float cash = maxPriceAvailable * UnityEngine.Random.Range(0.025f, 0.15f);

		HUD.Instance.bonusPopup.Show(message,cash);
	}


}
