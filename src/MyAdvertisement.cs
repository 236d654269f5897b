using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using SimpleJSON;

public class MyAdvertisement : MonoBehaviour
{
    private string mainAds = "admob";
    private string unityAds = "YOUR_UNITY_GAME_ID";
    private string appID = "YOUR_ADMOB_APP_ID";
    private string adUnitID = "YOUR_ADMOB_INTERSTITIAL_ID";
    private string rewardID = "YOUR_ADMOB_REWARDED_ID";

    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    [HideInInspector]
    public Action failed;
    [HideInInspector]
    public Action rewarded;

    public static MyAdvertisement instance = null;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        interstitial = new InterstitialAd(adUnitID);
        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdFailedToLoad += Interstitial_OnAdFailedToLoad; ;
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdFailedToLoad += RewardBasedVideo_OnAdFailedToLoad;
    }

    private void RewardBasedVideo_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        if (!Advertisement.isInitialized)
        {
            InitUnity();
        }
    }

    private void Interstitial_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        if (!Advertisement.isInitialized)
        {
            InitUnity();
        }
    }

    public bool IsReady()
    {
        if (Advertisement.IsReady() || rewardBasedVideo.IsLoaded())
            return true;
        return false;
    }

    public bool IsReadySkip()
    {
        if (Advertisement.IsReady() || interstitial.IsLoaded())
            return true;
        return false;
    }


    IEnumerator RequestAdsData()
    {
        string url = "http://ads-config.example/service/adsconfig.php";
        string platform;
#if UNITY_ANDROID
        platform = "android";
#else
        platform = "ios";
#endif
        WWWForm form = new WWWForm();
        form.AddField("platform", platform);

        WWW www = new WWW(url, form);
        yield return www;
        if (www.text != string.Empty)
        {
            JSONNode json = JSON.Parse(www.text);
            if (json != null)
            {
                mainAds = json["ads_main"];
                unityAds = json["unity"]["app_id"].Value;
                appID = json["admob"]["app_id"].Value;
                adUnitID = json["admob"]["ad_inter"].Value;
                rewardID = json["admob"]["ad_reward"].Value;
                PlayerPrefs.SetString("unityads", unityAds);
                PlayerPrefs.SetString("admobid", appID);
                PlayerPrefs.SetString("admobinter", adUnitID);
                PlayerPrefs.SetString("admobreward", rewardID);
            }
        }
        InitAds();
    }
    public void InitAds()
    {
        if (mainAds == "admob")
        {
            InitAdmob();
            InitUnity();
        }
        else if (Advertisement.isSupported)
        {
            InitUnity();
        }
        else
        {
            InitAdmob();
        }
    }

    private void InitAdmob()
    {
        MobileAds.Initialize(appID);
        // Rebuilt with the interstitial ID known by now; the one from Awake had the placeholder.
        interstitial.Destroy();
        interstitial = new InterstitialAd(adUnitID);
        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdFailedToLoad += Interstitial_OnAdFailedToLoad;
        Invoke("RequestAdmob", 3f);
    }

    private void RequestAdmob()
    {
        AdUnitInitialize();
        RewardInitialize();
    }
    private void InitUnity()
    {
        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize(unityAds);
        }
    }

    void Start()
    {
        unityAds = PlayerPrefs.GetString("unityads", unityAds);
        appID = PlayerPrefs.GetString("admobid", appID);
        adUnitID = PlayerPrefs.GetString("admobinter", adUnitID);
        rewardID = PlayerPrefs.GetString("admobreward", rewardID);
        StartCoroutine(RequestAdsData());
    }

    private void AdUnitInitialize()
    {
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    private void RewardInitialize()
    {
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, rewardID);
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        AdUnitInitialize();
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        if (rewarded != null)
        {
            if (failed != null)
                failed.Invoke();
            failed = rewarded = null;
        }
        RewardInitialize();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (rewarded != null)
            rewarded.Invoke();
        failed = rewarded = null;
        RewardInitialize();
    }


    public void ShowAdUnit()
    {
        if (interstitial.IsLoaded())
            interstitial.Show();
        else
            ShowUnityAdsSkip();
    }
    public void ShowReward(Action onComplete, Action onFail)
    {
        if (rewardBasedVideo.IsLoaded())
        {
            failed = onFail;
            rewarded = onComplete;
            rewardBasedVideo.Show();
        }
        else
            ShowUnityAds(onComplete, onFail);
    }

    public void ShowUnityAds(Action onComplete, Action onFail)
    {
        ShowOptions opt = new ShowOptions();
        opt.resultCallback = result =>
        {
            switch (result)
            {
                case ShowResult.Finished:
                    onComplete();
                    break;
                case ShowResult.Failed:
                case ShowResult.Skipped:
                    if (onFail != null)
                        onFail();
                    break;
            }
        };
        Advertisement.Show("rewardedVideo", opt);
    }

    public void ShowUnityAdsSkip()
    {
        Advertisement.Show("video");
    }
}
