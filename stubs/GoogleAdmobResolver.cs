// Stand-in for the ad service: no ads are shown. A load makes that ad ready; a show prints it and
// uses it up.
using System;
using UnityEngine;

public class GoogleAdmobResolver : MonoBehaviour
{
    private bool _interstitialReady;
    private bool _videoReady;
    private bool _bannerLoaded;

    public void LoadInterstitial()
    {
        _interstitialReady = true;
    }

    public void LoadRewardedVideo()
    {
        _videoReady = true;
    }

    public void LoadBanner()
    {
        _bannerLoaded = true;
    }

    public void ShowBanner(bool show)
    {
        if (_bannerLoaded)
        {
            Console.WriteLine(show ? "ad: banner shown" : "ad: banner hidden");
        }
    }

    public bool IsReadyVideo()
    {
        return _videoReady;
    }

    public bool IsReadyInterstitial()
    {
        return _interstitialReady;
    }

    public void ShowInterstitial()
    {
        _interstitialReady = false;
        Console.WriteLine("ad: interstitial shown");
    }

    public void ShowRewarded()
    {
        _videoReady = false;
        Console.WriteLine("ad: rewarded video shown");
    }
}
