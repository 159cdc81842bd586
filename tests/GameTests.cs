// The game's jobs, each played through the Game scene and the frame loop as the player runs it.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Looked up anew on each read; GameObject.Find matches only active objects, so this needs
    /// PolyPicture active.
    /// </summary>
    static PolyPicture Picture => GameObject.Find("PolyPicture").GetComponent<PolyPicture>();

    /// <summary>
    /// Resolves the path under the HUD's transform, so paths here leave out the HUD/ prefix that
    /// GameObject.Find needs; Transform.Find ignores whether objects are active.
    /// </summary>
    static string Text(string path) => HUD.Instance.transform.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// Gallery icon by child index; Find and GetChild ignore activity, so icons can be read while
    /// the gallery content is hidden.
    /// </summary>
    static Image Icon(int index) => HUD.Instance.picsIcons.transform.Find("Viewport/Content").GetChild(index).GetComponent<Image>();

    static void FinishPicture()
    {
        GameObject.Find("PolyPicture").SendMessage("debugOnlyFinish");
        Play.Until(() => HUD.Instance.sellPicture.gameObject.activeSelf, 5);
    }

    [Fact]
    public void FirstStartShowsHelpFirstPictureAndUpgrades()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            Play.Frames(2);
            // A fresh device starts on the first picture with help shown, one pen, pen price 100,
            // sell price 10K and no away popup.
            Assert.Equal(LevelsAndPictures.Instance.AllPictures[0].Name, Picture.PicName);
            Assert.NotEmpty(Picture.PictureTriangles);
            Assert.True(HUD.Instance.help.gameObject.activeSelf);
            Assert.Equal("1", Text("UpgradesPanel/Viewport/Content/Pens/Value"));
            Assert.Equal("100", Text("UpgradesPanel/Viewport/Content/Pens/Button/Price"));
            Assert.Equal("10K", Text("UpgradesPanel/Viewport/Content/Sell/Button/Price"));
            Assert.False(HUD.Instance.awayPopup.gameObject.activeSelf);
        });
    }

    [Fact]
    public void ProgressLoadsFromThePreviousRun()
    {
        // Both runs get the same device string, so the second run loads what the first saved with
        // SaveToDisk.
        string device = Isolated.NewDevice();
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            Play.Frames(2);
            UserProgress.Instance.Money = 1234;
            // A frame passes before the click; the upgrades test shows that a button turns
            // interactable only a frame after the money changes.
            Play.Frames(1);
            Play.Click("HUD/UpgradesPanel/Viewport/Content/Speed/Button");
            UserProgress.Instance.incrementSoldCount(LevelsAndPictures.Instance.AllPictures[0].Name);
            UserProgress.Instance.SaveToDisk();
        }, device);
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            Play.Frames(2);
            // Money reads $1.03K, below the 1234 set before the speed upgrade was bought, the
            // speed value is 2 and, with a sale recorded, the help overlay stays hidden.
            Assert.Equal("$1.03K", HUD.Instance.money.text);
            Assert.Equal("2", Text("UpgradesPanel/Viewport/Content/Speed/Value"));
            Assert.False(HUD.Instance.help.gameObject.activeSelf);
        }, device);
    }

    [Fact]
    public void PensPaintThePictureThenTheSellScreenOpens()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            Play.Frames(1);
            PolyPicture picture = Picture;
            Play.Until(() => picture.PictureTriangles.Exists(t => t.IsDone), 60);
            Triangle first = picture.PictureTriangles.Find(t => t.IsDone);
            Assert.True(first.GO.activeSelf);
            Assert.False(HUD.Instance.sellPicture.gameObject.activeSelf);
            Assert.True(HUD.Instance.particles.particles.particleCount > 0);

            Play.Until(() => HUD.Instance.sellPicture.gameObject.activeSelf, 600);
            Assert.True(picture.PictureTriangles.TrueForAll(t => t.IsDone && t.GO.activeSelf));
            Assert.Equal(picture.PicName, Icon(0).sprite.name);
            // Expected price: reward per second times the picture's DrawTime times the Sell
            // upgrade value, formatted short with a dollar sign.
            double price = Upgrades.Instance.getRewardPerSecond() * picture.DrawTime * Upgrades.Instance.Sell.getCurrentValue();
            Assert.Equal("$" + Utils.getMoneyStringShort(price), HUD.Instance.sellPicture.price.text);
        });
    }

    [Fact]
    public void SellingPaysCountsAnimatesAndLoadsTheNextPicture()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            Play.Frames(30);
            FinishPicture();
            PolyPicture picture = Picture;
            string name = picture.PicName;
            double price = Upgrades.Instance.getRewardPerSecond() * picture.DrawTime * Upgrades.Instance.Sell.getCurrentValue();
            Assert.True(price > 0);

            Play.Click("SellButton");
            // Compared to three decimal places, the money equals the price alone.
            Assert.Equal(price, UserProgress.Instance.Money, 3);
            Assert.Equal(1, UserProgress.Instance.getSoldCount(name));
            Assert.False(HUD.Instance.sellPicture.gameObject.activeSelf);
            Play.Frames(3);
            // Three frames on, the first triangle has a nonzero PhysicsVelocity, which is the
            // animation the test name checks.
            Assert.NotEqual(Vector3.zero, picture.PictureTriangles[0].PhysicsVelocity);

            // Up to 20 frames of 1/30 s, about 0.67 s, for the next picture to load; it starts
            // with no triangle done and progress 0.
            Play.Until(() => !picture.Completed, 20, 1 / 30f);
            Assert.True(picture.PictureTriangles.TrueForAll(t => !t.IsDone));
            Assert.Equal(0, picture.getProgress());
        });
    }

    [Fact]
    public void SoldPicturesFillTheLevelAndLevelUpUnlocksTheNextPicture()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            Play.Frames(2);
            // Before any sale the second icon shows the locked sprite; one sale fills the first
            // level, and within 20 frames of 1/30 s the level-up screen opens.
            Assert.Equal(HUD.Instance.picsIcons.lockedPic.sprite, Icon(1).sprite);
            FinishPicture();
            Play.Click("SellButton");
            Play.Until(() => HUD.Instance.levelUp.gameObject.activeSelf, 20, 1 / 30f);

            Play.Click("LevelUpButton");
            // LevelUpButton moves to level 1 with its count at 0 and turns the second icon from
            // locked to not seen.
            Assert.Equal(1, LevelsAndPictures.Instance.CurrentLevel);
            Assert.Equal(0, LevelsAndPictures.Instance.getCurrentLevel().CurrentValue);
            Assert.Equal(HUD.Instance.picsIcons.notSeenPic.sprite, Icon(1).sprite);
            Assert.False(HUD.Instance.levelUp.gameObject.activeSelf);
        });
    }

    [Fact]
    public void UpgradesAreBoughtWithMoneyAndSaved()
    {
        string device = Isolated.NewDevice();
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            Play.Frames(2);
            Button pens = GameObject.Find("HUD/UpgradesPanel/Viewport/Content/Pens/Button").GetComponent<Button>();
            // At zero money the pens button is locked; after money becomes 1000 it unlocks only
            // once a frame has passed.
            Assert.False(pens.interactable);
            UserProgress.Instance.Money = 1000;
            Play.Frames(1);
            Assert.True(pens.interactable);

            Play.Click("HUD/UpgradesPanel/Viewport/Content/Pens/Button");
            // The first pen upgrade costs the 100 shown at start: 1000 - 100 = 900, the value
            // becomes 2 and the next price reads 725.
            Assert.Equal(900, UserProgress.Instance.Money);
            Assert.Equal("2", Text("UpgradesPanel/Viewport/Content/Pens/Value"));
            Assert.Equal("725", Text("UpgradesPanel/Viewport/Content/Pens/Button/Price"));
            Play.Frames(2);
            Assert.Equal(2, Host.Objects.Count(o => o.activeInHierarchy && o.GetComponent<Pen>() != null));
        }, device);
        Isolated.Run(() =>
        {
            // No scene is loaded and this test calls no SaveToDisk, yet the same device reports
            // PenLevel 1 and a Pens value of 2.
            Assert.Equal(1, UserProgress.Instance.PenLevel);
            Assert.Equal(2, Upgrades.Instance.Pens.getCurrentValue());
        }, device);
    }

    [Fact]
    public void FreeBonusAppearsCountsDownAndPays()
    {
        Isolated.Run(() =>
        {
            UserProgress.Instance.CurrentLevel = 1;
            // Seeds UnityEngine.Random so its draws repeat from run to run.
            UnityEngine.Random.InitState(1);
            Scenes.Load("Game");
            GameObject bonus = HUD.Instance.bonus.gameObject;
            // 95 frames of 0.1 s are 9.5 s with no bonus; it then appears within 200 frames.
            Play.Frames(95, 0.1f);
            Assert.False(bonus.activeSelf);
            Play.Until(() => bonus.activeSelf, 200);
            Play.Frames(25, 0.1f);
            // 2.5 s after it appears the fill is 0.5 to one decimal, and 2.6 s later, 5.1 s in,
            // the bonus is gone, so it lasts about five seconds.
            Assert.Equal(0.5f, HUD.Instance.bonus.progress.fillAmount, 1);
            Play.Frames(26, 0.1f);
            Assert.False(bonus.activeSelf);

            Play.Until(() => bonus.activeSelf, 200);
            Play.Click("Bonus");
            Assert.True(HUD.Instance.bonusPopup.gameObject.activeSelf);
            Assert.NotEqual("", HUD.Instance.bonusPopup.message.text);
            // Unlike the ad-only bonus in AdsTests, this one hides the ad button and offers the
            // free collect; the shown earnings end up as the player's money.
            Assert.False(HUD.Instance.bonusPopup.collectForAd.gameObject.activeSelf);
            string sum = HUD.Instance.bonusPopup.earnings.text;
            Play.Click("BonusCollect");
            Assert.Equal(sum, "$" + Utils.getMoneyStringShort(UserProgress.Instance.Money));
            Assert.True(UserProgress.Instance.Money > 0);
            Assert.False(HUD.Instance.bonusPopup.gameObject.activeSelf);
        });
    }

    [Fact]
    public void AwayEarningsAreShownAndCollectedAndFillTheLevel()
    {
        Isolated.Run(() =>
        {
            // One hour back is 3600 s, the time passed to GetAwayEarnings below; it yields 30
            // pictures in the popup text and 30 toward the level, enough for a level up.
            UserProgress.Instance.LastClosedTime = DateTime.Now.AddHours(-1);
            Scenes.Load("Game");
            Play.Frames(2);
            Assert.True(HUD.Instance.awayPopup.gameObject.activeSelf);
            double earnings = AwayPopup.GetAwayEarnings(3600);
            Assert.Equal("While you were away you drew 30 pictures\nand earned $" + Utils.getMoneyStringShort(earnings), HUD.Instance.awayPopup.earnings.text);
            Assert.True(HUD.Instance.DoNotDraw);

            Play.Click("AwayCollect");
            // Precision 0 compares the money and the earnings rounded to whole numbers.
            Assert.Equal(earnings, UserProgress.Instance.Money, 0);
            Assert.Equal(30, LevelsAndPictures.Instance.getCurrentLevel().CurrentValue);
            Assert.True(HUD.Instance.levelUp.gameObject.activeSelf);
        });
    }

    [Fact]
    public void QuitThenPauseAndResumeShowTheAwayPopupOnlyAfterAMinute()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            Play.Frames(2);
            Host.Broadcast("OnApplicationQuit");
            // Quitting stamps LastClosedTime with the current time, within 5 s; a pause that
            // resumes at once is under a minute, so no away popup shows.
            Assert.True((DateTime.Now - UserProgress.Instance.LastClosedTime).TotalSeconds < 5);
            Host.Broadcast("OnApplicationPause", true);
            Host.Broadcast("OnApplicationPause", false);
            Assert.False(HUD.Instance.awayPopup.gameObject.activeSelf);
        });
    }

    [Fact]
    public void GalleryArrowShowsAndHidesTheIcons()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            Play.Frames(2);
            Transform content = HUD.Instance.picsIcons.transform.Find("Viewport/Content");
            float y = HUD.Instance.topPanel.localPosition.y;
            Assert.False(content.gameObject.activeSelf);
            Assert.Equal(LevelsAndPictures.Instance.AllPictures.Count, content.childCount);
            Assert.True(Icon(content.childCount - 1).rectTransform.anchoredPosition.x + 55 <= content.GetComponent<RectTransform>().sizeDelta.x);

            Play.Click("HUD/TopPanel/PicsIcons/Button");
            Assert.True(content.gameObject.activeSelf);
            // Opening the gallery moves the top panel down by exactly 110, and closing it restores
            // the same y; both are exact float comparisons.
            Assert.Equal(y - 110, HUD.Instance.topPanel.localPosition.y);
            Assert.Equal(HUD.Instance.picsIcons.notSeenPic.sprite, Icon(0).sprite);
            Assert.Equal(HUD.Instance.picsIcons.lockedPic.sprite, Icon(1).sprite);

            Play.Click("HUD/TopPanel/PicsIcons/Button");
            Assert.False(content.gameObject.activeSelf);
            Assert.Equal(y, HUD.Instance.topPanel.localPosition.y);
        });
    }

    [Fact]
    public void HelpButtonTogglesTheOverlayWithAPressEffect()
    {
        Isolated.Run(() =>
        {
            Scenes.Load("Game");
            Play.Frames(2);
            Assert.True(HUD.Instance.help.gameObject.activeSelf);
            Play.Click("HelpButton");
            Assert.False(HUD.Instance.help.gameObject.activeSelf);
            Play.Click("HelpButton");
            Assert.True(HUD.Instance.help.gameObject.activeSelf);

            GameObject button = GameObject.Find("HelpButton");
            EventTrigger.Entry down = button.GetComponent<EventTrigger>().triggers.Find(e => e.eventID == EventTriggerType.PointerDown);
            // The stub EventTrigger raises nothing from input, so the PointerDown callback is
            // invoked by hand; it scales the button's x to 1.1, checked to three decimals.
            down.callback.Invoke(new PointerEventData());
            Assert.Equal(1.1f, button.transform.localScale.x, 3);
        });
    }
}
