/*
 * Wraps the YUMI mediation SDK behind one static instance. Update polls whether rewarded and
 * interstitial ads are ready, and after 30 seconds it activates the fetched Firebase Remote Config
 * values and rereads the interstitial interval. Rewarded ads are stored, then fired: ShowRewarded
 * keeps the caller's callback, the mediation event handlers record the reward, and on close they
 * call the callback once with the reward flag. In the editor, ads always report ready so these
 * flows run without the SDK.
 */
using UnityEngine;

public class AdsManager
{
    public static AdsManager Instance = new AdsManager();

    public delegate void ShowRewardedDelegate(bool shouldReward);
    private float interstitialIntervalInSeconds;
    string versionID = Application.version;

    /// <summary>
    /// These native functions are resolved from the app binary itself ("__Internal"). AwayPopup
    /// uses them to place the cross-promo view in screen points.
    /// </summary>
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    public static extern float GetDeviceScaleFactor ();
     
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    public static extern float GetScreenPointsWidth ();
     
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    public static extern float GetScreenPointsHeight ();

    public bool IsAdPlaying;
    public bool IsCrossPromoLoaded;
    bool RewardedAdIsReady;
    public bool InterstitialAdIsReady;
    float lastAdTime = Time.time;

    float TimeToCheckRewardedIsReady = 0;
    float TimeToActivateRemoteConfigNewValues = 30;
    bool RemoteConfigNewValuesActivated = false;

    /// <summary>
    /// Subscribes to the SDK's and the promo manager's events; outside the editor, reads the
    /// interval once from the Remote Config values that are active at startup and starts the promo
    /// plugin.
    /// </summary>
    public void Init()
    {
        AlvaraYUMIHelper.Instance.yumiMediationInterstitialWillDismissScreenEvent += yumiMediationInterstitialWillDismissScreenEvent;
        AlvaraYUMIHelper.Instance.yumiMediationVideoDidCloseEvent += yumiMediationVideoDidCloseEvent;
        AlvaraYUMIHelper.Instance.yumiMediationVideoDidRewardEvent += yumiMediationVideoDidRewardEvent;
        AlvaraPromoManager.AlvaraPromoWindowVideoLoadSuccessEvent += AlvaraPromoWindowVideoLoadSuccessEvent;

        if (!Application.isEditor)
        {
            SetInterstitialIntervalFromRemoteConfig();
            AlvaraPromoUnity.initPromoWithDebug(false);
        }
    }

    void SetInterstitialIntervalFromRemoteConfig()
    {
        var interstitialTimeConfigValue = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("interstitial_time");
        interstitialIntervalInSeconds = interstitialTimeConfigValue.LongValue;

        Debug.Log("interstitial_time = "+ interstitialIntervalInSeconds);
    }

    public void HideBanner()
    {
        if (!Application.isEditor)
            AlvaraYUMIHelper.Instance.DismissBanner();
    }

    /// <summary>
    /// AdsManager is not a MonoBehaviour, so this runs only when other code calls it.
    /// CanWeShowRewarded returns the flag from the most recent call.
    /// </summary>
    public void Update()
    {
        if (Application.isEditor)
        {
            RewardedAdIsReady = true;
            InterstitialAdIsReady = true;

            return;
        }

        RewardedAdIsReady = AlvaraYUMIHelper.Instance.GetRotaIsMediaPrepared;
        InterstitialAdIsReady = AlvaraYUMIHelper.Instance.GetInterstitialIsPrepared;

        if (!RemoteConfigNewValuesActivated)
        {
            TimeToActivateRemoteConfigNewValues -= Time.deltaTime;
            // Runs once. After the flag is set the countdown stops, and later frames only poll ad
            // readiness.
            if (TimeToActivateRemoteConfigNewValues <= 0)
            {
                Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
                SetInterstitialIntervalFromRemoteConfig();
                RemoteConfigNewValuesActivated = true;
            }
        }

    }

    public void ShowInterstitial()
    {
        IsAdPlaying = true;
        lastAdTime = Time.time;
        AlvaraYUMIHelper.Instance.ShowInterstitial();
    }

    public bool ShouldShowInterstitial()
    {
        return InterstitialAdIsReady && !UserProgress.Instance.GetNoAds() && Time.time - lastAdTime >= interstitialIntervalInSeconds;
    }

    ShowRewardedDelegate _rewardedCallback = null;
    bool _rewardedShouldReward = false;

    public void ShowRewarded(ShowRewardedDelegate callback)
    {
        _rewardedCallback = callback;
        _rewardedShouldReward = false;
        IsAdPlaying = true;
        AlvaraYUMIHelper.Instance.PlayRewardedVideo();
    }

    public bool CanWeShowRewarded()
    {
        if (Application.isEditor) {  return true;    }

        return RewardedAdIsReady;
    }



    public void yumiMediationInterstitialWillDismissScreenEvent()
    {
        Debug.Log("yumiMediationInterstitialWillDismissScreenEvent");
        IsAdPlaying = false;
    }

    public void yumiMediationVideoDidCloseEvent()
    {
        Debug.Log("yumiMediationVideoDidCloseEvent");

        IsAdPlaying = false;

        // Clearing the callback after calling it answers each ShowRewarded call at most once, even
        // if the close event fires again.
        if (_rewardedCallback != null)
        {
            Debug.Log(string.Format("{0} {1}", _rewardedCallback, _rewardedShouldReward));
            _rewardedCallback(_rewardedShouldReward);
            _rewardedCallback = null;
        }
    }
    public void yumiMediationVideoDidRewardEvent()
    {
        Debug.Log("yumiMediationVideoDidRewardEvent");
        _rewardedShouldReward = true;
        Debug.Log(string.Format("{0} {1}", _rewardedCallback, _rewardedShouldReward));
    }

    public void AlvaraPromoWindowVideoLoadSuccessEvent(string type)
    {
        IsCrossPromoLoaded = true;
        Debug.Log("window video load success");
    }
}
