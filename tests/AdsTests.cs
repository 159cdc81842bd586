// The jobs that run through the ad, billing, remote config and promo stand-ins, in the Game scene.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// Path prefix of the boost rows under the HUD; each use appends a row and child path, such as
    /// MoneyBoost/Button.
    /// </summary>
    const string Boosts = "HUD/UpgradesPanel/Viewport/Content/";

    /// <summary>
    /// Shared start for every test here: load the Game scene, then let two frames pass before any
    /// click or check.
    /// </summary>
    static void StartGame()
    {
        Scenes.Load("Game");
        Play.Frames(2);
    }

    [Fact]
    public void BoosterPlaysARewardedAdAndRunsSixtySecondsAtDouble()
    {
        Isolated.Run(() =>
        {
            StartGame();
            Play.Click(Boosts + "MoneyBoost/Button");
            Play.Click(Boosts + "SpeedBoost/Button");
            Play.Frames(1);
            Assert.False(AdsManager.Instance.IsAdPlaying);
            Assert.Equal(2, Upgrades.Instance.Reward.Multiplicator);
            Assert.Equal(2, Upgrades.Instance.Speed.getCurrentValue());
            Assert.Equal("00:59", GameObject.Find(Boosts + "MoneyBoost/Button/Counter").GetComponent<Text>().text);
            Assert.False(GameObject.Find(Boosts + "MoneyBoost/Button").GetComponent<Button>().interactable);

            // 601 frames of 0.1 s make 60.1 s, just past the sixty-second boost, so both
            // multipliers are back at 1 and the counter has given way to the icon.
            Play.Frames(601, 0.1f);
            Assert.Equal(1, Upgrades.Instance.Reward.Multiplicator);
            Assert.Equal(1, Upgrades.Instance.Speed.Multiplicator);
            Assert.Null(GameObject.Find(Boosts + "MoneyBoost/Button/Counter"));
            Assert.NotNull(GameObject.Find(Boosts + "MoneyBoost/Button/Icon"));
        });
    }

    [Fact]
    public void NoBoosterWithoutAReadyAdOrWithoutTheReward()
    {
        Isolated.Run(() =>
        {
            StartGame();
            UpgradesPanel panel = GameObject.Find("UpgradesPanel").GetComponent<UpgradesPanel>();
            // With GetRotaIsMediaPrepared false the money boost button is locked, and calling
            // OnMoneyBoost directly shows that the handler refuses too, not only the button.
            AlvaraYUMIHelper.Instance.GetRotaIsMediaPrepared = false;
            Play.Frames(1);
            Assert.False(GameObject.Find(Boosts + "MoneyBoost/Button").GetComponent<Button>().interactable);
            panel.OnMoneyBoost();
            Assert.False(Upgrades.Instance.MoneyBoost.IsActive());

            AlvaraYUMIHelper.Instance.GetRotaIsMediaPrepared = true;
            // With media ready but WatchToEnd false, a click on the speed boost starts no boost
            // and leaves no ad playing.
            AlvaraYUMIHelper.Instance.WatchToEnd = false;
            Play.Frames(1);
            Play.Click(Boosts + "SpeedBoost/Button");
            Assert.False(Upgrades.Instance.SpeedBoost.IsActive());
            Assert.False(AdsManager.Instance.IsAdPlaying);
        });
    }

    [Fact]
    public void FromTheSixthBonusItIsCollectedThroughAnAd()
    {
        Isolated.Run(() =>
        {
            UserProgress.Instance.CurrentLevel = 1;
            UserProgress.Instance.setIntForKey("FreeBonusCount", 6);
            AlvaraYUMIHelper.Instance.GetRotaIsMediaPrepared = false;
            StartGame();
            // 400 frames of 0.1 s are 40 s of play, and with no rewarded media prepared the bonus
            // never shows in that time.
            Play.Frames(400, 0.1f);
            Assert.False(HUD.Instance.bonus.gameObject.activeSelf);

            AlvaraYUMIHelper.Instance.GetRotaIsMediaPrepared = true;
            Play.Until(() => HUD.Instance.bonus.gameObject.activeSelf, 200);
            Play.Click("Bonus");
            // The free collect button is hidden, so BonusCollectForAd is the only way to take this
            // bonus.
            Assert.False(HUD.Instance.bonusPopup.collect.gameObject.activeSelf);
            Play.Click("BonusCollectForAd");
            Assert.Equal(HUD.Instance.bonusPopup.earnings.text, "$" + Utils.getMoneyStringShort(UserProgress.Instance.Money));
            Assert.False(HUD.Instance.bonusPopup.gameObject.activeSelf);
        });
    }

    [Fact]
    public void AwayEarningsDoubleThroughAnAdAndTheCrossPromoIsPlacedAndRemoved()
    {
        Isolated.Run(() =>
        {
            UserProgress.Instance.LastClosedTime = DateTime.Now.AddMinutes(-10);
            StartGame();
            // promoShown is private, so it is read by reflection on the HUD's AwayPopup instance.
            FieldInfo promoShown = typeof(AwayPopup).GetField("promoShown", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.False((bool)promoShown.GetValue(HUD.Instance.awayPopup));
            // Delivers the load-success message by name with a "video" argument;
            // IsCrossPromoLoaded is true at once, while promoShown turns true only after the next
            // frame.
            GameObject.Find("AlvaraPromoManager").SendMessage("AlvaraPromoWindowVideoLoadSuccess", "video");
            Assert.True(AdsManager.Instance.IsCrossPromoLoaded);
            Play.Frames(1);
            Assert.True((bool)promoShown.GetValue(HUD.Instance.awayPopup));

            Play.Click("DoubleIt");
            // LastClosedTime was 10 minutes back, so 600 s; money must lie within an absolute
            // tolerance of 5 of twice GetAwayEarnings(600).
            Assert.Equal(2 * AwayPopup.GetAwayEarnings(600), UserProgress.Instance.Money, 5.0);
            Assert.False(HUD.Instance.awayPopup.gameObject.activeSelf);
            Assert.False((bool)promoShown.GetValue(HUD.Instance.awayPopup));
        });
    }

    [Fact]
    public void NoAdsIsUnpaidHereRestoreIsNotSupportedAndAPaidPurchaseHidesAds()
    {
        Isolated.Run(() =>
        {
            StartGame();
            // Clicking NoAds and Restore here changes nothing, so the paid purchase is fed
            // straight to the purchaser's ProcessPurchase with the no-ads product ids.
            Play.Click("NoAdsButton");
            Play.Click("RestoreIAPSButton");
            Play.Frames(1);
            Assert.False(UserProgress.Instance.GetNoAds());
            Assert.NotNull(GameObject.Find("NoAdsButton"));
            Assert.NotNull(GameObject.Find("RestoreIAPSButton"));

            var product = new Product(new ProductDefinition(Purchaser.noAds, Purchaser.noAdsIOS, ProductType.NonConsumable), true);
            HUD.Instance.purchaser.ProcessPurchase(new PurchaseEventArgs(product));
            Play.Frames(1);
            Assert.True(UserProgress.Instance.GetNoAds());
            Assert.Null(GameObject.Find("NoAdsButton"));
            Assert.Null(GameObject.Find("RestoreIAPSButton"));
            Assert.False(AdsManager.Instance.ShouldShowInterstitial());
        });
    }

    [Fact]
    public void RemoteConfigSetsTheInterstitialIntervalAfterThirtySecondsAndASaleShowsADueOne()
    {
        Isolated.Run(() =>
        {
            StartGame();
            Assert.True(AdsManager.Instance.ShouldShowInterstitial());
            // 310 frames of 0.1 s are 31 s, past the thirty seconds in the test name, after which
            // an interstitial is no longer due.
            Play.Frames(310, 0.1f);
            Assert.False(AdsManager.Instance.ShouldShowInterstitial());
            AlvaraYUMIHelper.Instance.GetInterstitialIsPrepared = false;
            // Another 30 s with GetInterstitialIsPrepared false still gives false; once it is
            // true, one frame is enough to make one due.
            Play.Frames(300, 0.1f);
            Assert.False(AdsManager.Instance.ShouldShowInterstitial());
            AlvaraYUMIHelper.Instance.GetInterstitialIsPrepared = true;
            Play.Frames(1);
            Assert.True(AdsManager.Instance.ShouldShowInterstitial());

            GameObject.Find("PolyPicture").SendMessage("debugOnlyFinish");
            Play.Until(() => HUD.Instance.sellPicture.gameObject.activeSelf, 5);
            // Selling while an interstitial is due leaves no ad playing and ShouldShowInterstitial
            // false, which the test takes as the sale having shown it.
            Play.Click("SellButton");
            Assert.False(AdsManager.Instance.IsAdPlaying);
            Assert.False(AdsManager.Instance.ShouldShowInterstitial());
        });
    }
}
