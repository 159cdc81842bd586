/*
 * Drives the upgrade shop panel. Start finds child Text, Button and Image components by fixed
 * hierarchy paths and fills the value and price labels. Every frame, Update does four things: it
 * enables each buy button from the player's money and level, advances both booster countdowns
 * unless the HUD says not to draw, swaps each booster button between its video icon and its timer,
 * and redraws reward and speed when their multiplied values change. Buy handlers go through
 * OnUpgrade, copy the new level into UserProgress, save it to disk and redraw that row. Booster
 * handlers start the booster at once in the editor, or otherwise after a rewarded ad grants the
 * reward.
 */
using UnityEngine;
using UnityEngine.UI;

using TORVONO;   

public class UpgradesPanel : MonoBehaviour
{
    Text pensValue;
    Text speedValue;
    Text rewardValue;
    Text widthValue;
    Text sellValue;


    Text pensNextPrice;
    Text speedNextPrice;
    Text rewardNextPrice;
    Text widthNextPrice;
    Text sellNextPrice;


    Button pensUpgradeButton;
    Button speedUpgradeButton;
    Button rewardUpgradeButton;
    Button widthUpgradeButton;
    Button sellUpgradeButton;

    Button speedBoosterButton;
    Image speedBoosterVideoIcon;
    Text speedBoosterCounter;

    Button moneyBoosterButton;
    Image moneyBoosterVideoIcon;
    Text moneyBoosterCounter;

    /// <summary>
    /// Both start at 0. Speed and reward values are at least 1, so the first Update always rewrites
    /// those labels.
    /// </summary>
    float shownSpeedValue = 0.0f;
    float shownRewardValue = 0.0f;
    
    private Camera camera;

    private void Start()
    {
        pensValue = transform.Find("Viewport/Content/Pens/Value").GetComponent<Text>();
        speedValue = transform.Find("Viewport/Content/Speed/Value").GetComponent<Text>();
        rewardValue = transform.Find("Viewport/Content/Reward/Value").GetComponent<Text>();
        widthValue = transform.Find("Viewport/Content/Width/Value").GetComponent<Text>();
        sellValue = transform.Find("Viewport/Content/Sell/Value").GetComponent<Text>();

        pensNextPrice = transform.Find("Viewport/Content/Pens/Button/Price").GetComponent<Text>();
        speedNextPrice = transform.Find("Viewport/Content/Speed/Button/Price").GetComponent<Text>();
        rewardNextPrice = transform.Find("Viewport/Content/Reward/Button/Price").GetComponent<Text>();
        widthNextPrice = transform.Find("Viewport/Content/Width/Button/Price").GetComponent<Text>();
        sellNextPrice = transform.Find("Viewport/Content/Sell/Button/Price").GetComponent<Text>();

        pensUpgradeButton = transform.Find("Viewport/Content/Pens/Button").GetComponent<Button>();
        speedUpgradeButton = transform.Find("Viewport/Content/Speed/Button").GetComponent<Button>();
        rewardUpgradeButton = transform.Find("Viewport/Content/Reward/Button").GetComponent<Button>();
        widthUpgradeButton = transform.Find("Viewport/Content/Width/Button").GetComponent<Button>();
        sellUpgradeButton = transform.Find("Viewport/Content/Sell/Button").GetComponent<Button>();

        speedBoosterButton = transform.Find("Viewport/Content/SpeedBoost/Button").GetComponent<Button>();
        speedBoosterVideoIcon = transform.Find("Viewport/Content/SpeedBoost/Button/Icon").GetComponent<Image>();
        speedBoosterCounter = transform.Find("Viewport/Content/SpeedBoost/Button/Counter").GetComponent<Text>();

        moneyBoosterButton = transform.Find("Viewport/Content/MoneyBoost/Button").GetComponent<Button>();
        moneyBoosterVideoIcon = transform.Find("Viewport/Content/MoneyBoost/Button/Icon").GetComponent<Image>();
        moneyBoosterCounter = transform.Find("Viewport/Content/MoneyBoost/Button/Counter").GetComponent<Text>();

        pensValue.text = Upgrades.Instance.Pens.getCurrentValueString();
        speedValue.text = Upgrades.Instance.Speed.getCurrentValueString();
        rewardValue.text = Upgrades.Instance.Reward.getCurrentValueString();
        widthValue.text = Upgrades.Instance.Width.getCurrentValueString();
        sellValue.text = "<size=35>x</size>" + Upgrades.Instance.Sell.getCurrentValueString();

        pensNextPrice.text = Upgrades.Instance.Pens.getNextLevelPriceString();
        speedNextPrice.text = Upgrades.Instance.Speed.getNextLevelPriceString();
        rewardNextPrice.text = Upgrades.Instance.Reward.getNextLevelPriceString();
        widthNextPrice.text = Upgrades.Instance.Width.getNextLevelPriceString();
        sellNextPrice.text = Upgrades.Instance.Sell.getNextLevelPriceString();

        camera = Camera.main;
    }

    void Update()
    {
        // Repaints the panel in the main camera's background colour on every frame.
        GetComponent<Image>().color = camera.backgroundColor;

        double playerMoney = UserProgress.Instance.Money;

        // The isLastLevel test is needed because the next price at the last level is -1, and any
        // money of zero or more would pass the comparison.
        pensUpgradeButton.interactable = playerMoney >= Upgrades.Instance.Pens.getNextLevelPrice() && !Upgrades.Instance.Pens.isLastLevel();
        speedUpgradeButton.interactable = playerMoney >= Upgrades.Instance.Speed.getNextLevelPrice() && !Upgrades.Instance.Speed.isLastLevel();
        rewardUpgradeButton.interactable = playerMoney >= Upgrades.Instance.Reward.getNextLevelPrice() && !Upgrades.Instance.Reward.isLastLevel();
        widthUpgradeButton.interactable = playerMoney >= Upgrades.Instance.Width.getNextLevelPrice() && !Upgrades.Instance.Width.isLastLevel();
        sellUpgradeButton.interactable = playerMoney >= Upgrades.Instance.Sell.getNextLevelPrice() && !Upgrades.Instance.Sell.isLastLevel();

        // The booster countdowns only advance here. While the HUD's DoNotDraw is set, or this
        // panel isn't updating, the boosters neither tick nor expire.
        if (!HUD.Instance.DoNotDraw)
        {
            Upgrades.Instance.MoneyBoost.Update();
            Upgrades.Instance.SpeedBoost.Update();
        }

        bool isMoneyBoosterActive = Upgrades.Instance.MoneyBoost.IsActive();
        bool isSpeedBoosterActive = Upgrades.Instance.SpeedBoost.IsActive();

        // In the editor no ad is needed, so a booster button depends only on whether that booster
        // is already running.
        if (Application.isEditor)
        {
            moneyBoosterButton.interactable = !isMoneyBoosterActive;
            speedBoosterButton.interactable = !isSpeedBoosterActive;
        }
        else
        {
            moneyBoosterButton.interactable = !isMoneyBoosterActive && AdsManager.Instance.CanWeShowRewarded();
            speedBoosterButton.interactable = !isSpeedBoosterActive && AdsManager.Instance.CanWeShowRewarded();
        }

        // The video icon and the countdown text are opposites: one shows when the booster is idle,
        // the other when it is running.
        moneyBoosterVideoIcon.gameObject.SetActive(!isMoneyBoosterActive);
        speedBoosterVideoIcon.gameObject.SetActive(!isSpeedBoosterActive);

        moneyBoosterCounter.gameObject.SetActive(isMoneyBoosterActive);
        speedBoosterCounter.gameObject.SetActive(isSpeedBoosterActive);

        if (isMoneyBoosterActive)
        {
            moneyBoosterCounter.text = Upgrades.Instance.MoneyBoost.GetTimerString();
        }

        if (isSpeedBoosterActive)
        {
            speedBoosterCounter.text = Upgrades.Instance.SpeedBoost.GetTimerString();
        }

        rewardValue.color = isMoneyBoosterActive ? Color.green : Color.white;
        speedValue.color = isSpeedBoosterActive ? Color.green : Color.white;

        // Redraws only when the value moves by more than 0.1. This catches a booster doubling or
        // restoring the multiplier, which the buy handlers don't redraw.
        if (System.Math.Abs(shownRewardValue - Upgrades.Instance.Reward.getCurrentValue()) > 0.1f)
        {
            rewardValue.text = Upgrades.Instance.Reward.getCurrentValueString();
            shownRewardValue = Upgrades.Instance.Reward.getCurrentValue();
            Debug.Log("Update text");
        }

        if (System.Math.Abs(shownSpeedValue - Upgrades.Instance.Speed.getCurrentValue()) > 0.1f)
        {
            speedValue.text = Upgrades.Instance.Speed.getCurrentValueString();
            shownSpeedValue = Upgrades.Instance.Speed.getCurrentValue();
            Debug.Log("Update text");
        }
    }

    public void OnPenUpgrade()
    {
        OnUpgrade(Upgrades.Instance.Pens);
        
        // The level lives both in the Upgrades track and in UserProgress. Copying it here and
        // saving means the track starts at this level the next time it is built.
        UserProgress.Instance.PenLevel = Upgrades.Instance.Pens.CurrentLevel;
        UserProgress.Instance.SaveToDisk();

        pensValue.text = Upgrades.Instance.Pens.getCurrentValueString();
        pensNextPrice.text = Upgrades.Instance.Pens.getNextLevelPriceString();
    }

    public void OnSpeedUpgrade()
    {                
        OnUpgrade(Upgrades.Instance.Speed);
        
        UserProgress.Instance.SpeedLevel = Upgrades.Instance.Speed.CurrentLevel;
        UserProgress.Instance.SaveToDisk();

        speedValue.text = Upgrades.Instance.Speed.getCurrentValueString();
        speedNextPrice.text = Upgrades.Instance.Speed.getNextLevelPriceString();
    }

    public void OnRewardUpgrade()
    {
        var u = Upgrades.Instance.Reward;
        OnUpgrade(u);
        
        UserProgress.Instance.RewardLevel = u.CurrentLevel;
        UserProgress.Instance.SaveToDisk();
        
        rewardValue.text = u.getCurrentValueString();
        rewardNextPrice.text = u.getNextLevelPriceString();
    }

    public void OnWidthUpgrade()
    {
        var u = Upgrades.Instance.Width;
        OnUpgrade(u);

        UserProgress.Instance.WidthLevel = u.CurrentLevel;
        UserProgress.Instance.SaveToDisk();
        
        widthValue.text = u.getCurrentValueString();
        widthNextPrice.text = u.getNextLevelPriceString();
    }

    public void OnSellUpgrade()
    {
        var u = Upgrades.Instance.Sell;
        OnUpgrade(u);

        UserProgress.Instance.SellLevel = u.CurrentLevel;
        UserProgress.Instance.SaveToDisk();
        
        sellValue.text = "<size=35>x</size>" + u.getCurrentValueString();
        sellNextPrice.text = u.getNextLevelPriceString();
    }

    /// <summary>
    /// Returns false without charging when the track is maxed or money is short. The level check
    /// comes first because the price is -1 at the last level.
    /// </summary>
    bool OnUpgrade(Upgrade u)
    {
        var price = u.getNextLevelPrice();
        var userMoney = UserProgress.Instance.Money;

        if (u.isLastLevel() || userMoney < price)
        {
            return false;
        }

        // The price was read before levelUp, so the charge is for the level being bought.
        UserProgress.Instance.Money -= price;
        u.levelUp();
        return true;
    }

    public void updateUpgradesPanel()
    {
    }


    /// <summary>
    /// Outside the editor, this logs an analytics event and shows a rewarded ad if one is
    /// available. The money booster starts only if the callback reports shouldReward as true.
    /// </summary>
    public void OnMoneyBoost()
    {
        if (Application.isEditor)
        {
            Upgrades.Instance.MoneyBoost.Start();
        }
        else
        {
            FlurryAnalytics.Instance.LogEvent("booster_income");
            if (AdsManager.Instance.CanWeShowRewarded())
            {
                // Start resets the countdown to a full 60 seconds.
                AdsManager.Instance.ShowRewarded((bool shouldReward) =>
                {
                    if (shouldReward)
                    {
                        Upgrades.Instance.MoneyBoost.Start();    
                    }
                });
            }
        }
    }

    public void OnSpeedBoost()
    {
        if (Application.isEditor)
        {
            Upgrades.Instance.SpeedBoost.Start();
        }
        else
        {
            FlurryAnalytics.Instance.LogEvent("booster_speed");
            if (AdsManager.Instance.CanWeShowRewarded())
            {
                AdsManager.Instance.ShowRewarded((bool shouldReward) =>
                {
                    if (shouldReward)
                    {
                        Upgrades.Instance.SpeedBoost.Start();    
                    }
                });
            }
        }
    }
}
