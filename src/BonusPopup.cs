/*
 * Shows a bonus sum and pays it into UserProgress.Money. Each Show raises the saved
 * FreeBonusCount, and from the sixth bonus on only the ad-gated collect button is offered.
 */
using UnityEngine;

using UnityEngine.UI;

using TinyLocalization;
public class BonusPopup : MonoBehaviour {

	public Text message;
	public Text earnings;

	public Button collect;
	public Button collectForAd;

	private double _toCollect;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{ 
	}

	public void Show(string messageText, float toCollect)
	{
		int freeBonusCount = UserProgress.Instance.getIntForKey ("FreeBonusCount");
		freeBonusCount++;

		UserProgress.Instance.setIntForKey ("FreeBonusCount", freeBonusCount);

		// Counts 1 to 5 show the free collect button.
		bool notFreeBonus = false;
		if (freeBonusCount > 5)
            notFreeBonus = true;

        gameObject.SetActive(true);
		_toCollect = toCollect;
		message.text = messageText;
		earnings.text = "$" + Utils.getMoneyStringShort (_toCollect);

		collect.gameObject.SetActive (!notFreeBonus);
		collectForAd.gameObject.SetActive (notFreeBonus);
	}

	public void Hide()
	{
		gameObject.SetActive (false);
	}

	public void OnCollectForAdClick()
	{
		if (Application.isEditor)
		{
			OnCollectClick();
			return;
		}

		if (AdsManager.Instance.CanWeShowRewarded ())
		{
			// The callback ignores shouldReward, so the sum is paid whenever the ad closes. If no
			// ad is ready, the click does nothing.
			AdsManager.Instance.ShowRewarded(delegate (bool shouldReward) 
				{
					OnCollectClick();
				});
		}
	}
		
	public void OnCollectClick()
	{
		Hide ();

		UserProgress.Instance.Money += _toCollect;
	}

	public void OnTapOutsidePopup()
	{
		Hide ();
	}
}
