/*
 * The sell screen: shows the price of the finished picture, pays it on Sell, counts the sale and
 * starts the sell animation; after the animation it opens the level-up popup when the level is full
 * and loads the next picture.
 */
using UnityEngine;
using UnityEngine.UI;

public class SellPicture : MonoBehaviour
{
	public Text price;

	private PolyPicture _pic;
	private double _price;

	public void Show(PolyPicture pic)
	{
		_pic = pic;
		_price = Upgrades.Instance.getRewardPerSecond() * pic.DrawTime * Upgrades.Instance.Sell.getCurrentValue();
		price.text = "$" + Utils.getMoneyStringShort(_price);
		gameObject.SetActive(true);
	}

	public void OnSellClick()
	{
		UserProgress.Instance.Money += _price;
		UserProgress.Instance.incrementSoldCount(_pic.PicName);
		LevelsAndPictures.Instance.getCurrentLevel().addValue(1);
		UserProgress.Instance.SaveToDisk();

		_pic.StartSellAnimation();
		gameObject.SetActive(false);

		if (AdsManager.Instance.ShouldShowInterstitial())
		{
			AdsManager.Instance.ShowInterstitial();
		}
	}

	public void AfterSellAnimation()
	{
		Level currentLevel = LevelsAndPictures.Instance.getCurrentLevel();
		if (currentLevel.CurrentValue >= currentLevel.LevelUpValue &&
			currentLevel.LevelIndex < LevelsAndPictures.Instance.AllPictures.Count - 1)
		{
			HUD.Instance.levelUp.Show();
		}

		_pic.LoadPicture(LevelsAndPictures.Instance.getNextPictureToDraw(_pic.PicName));
	}
}
