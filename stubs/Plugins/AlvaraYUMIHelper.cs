// Stand-in for the YUMI ad mediation SDK helper: ads are always loaded and play at once.
using System;
using UnityEngine;

public class AlvaraYUMIHelper
{
    public static AlvaraYUMIHelper Instance = new AlvaraYUMIHelper();

    public bool GetRotaIsMediaPrepared = true;
    public bool GetInterstitialIsPrepared = true;
    public bool WatchToEnd = true;

    public event Action yumiMediationVideoDidRewardEvent;
    public event Action yumiMediationVideoDidCloseEvent;
    public event Action yumiMediationInterstitialWillDismissScreenEvent;

    public void DismissBanner()
    {
        Debug.Log("YUMI: DismissBanner");
    }

    public void PlayRewardedVideo()
    {
        Debug.Log("YUMI: PlayRewardedVideo");
        if (WatchToEnd)
            yumiMediationVideoDidRewardEvent?.Invoke();
        yumiMediationVideoDidCloseEvent?.Invoke();
    }

    public void ShowInterstitial()
    {
        Debug.Log("YUMI: ShowInterstitial");
        yumiMediationInterstitialWillDismissScreenEvent?.Invoke();
    }
}
