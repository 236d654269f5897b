/*
 * Keeps a set of ad and pricing settings in public fields, filled from Firebase Remote Config when
 * Firebase is usable and from PlayerPrefs otherwise. Awake checks Firebase dependencies. On
 * success InitData loads the saved values, registers them as Remote Config defaults and starts
 * Fetch. Fetch's continuation activates what was fetched, copies it into the fields and writes
 * them back to PlayerPrefs. The next launch therefore starts from the last fetched values, even
 * before a fetch or without one.
 */
using UnityEngine;
using System.Threading.Tasks;
using System;
using Firebase.RemoteConfig;
using Firebase;
using Firebase.Extensions;

public class RemoteConfigController : MonoBehaviour
{
    private static RemoteConfigController instance;

    [NonSerialized]
    public int _AdsTime;

    [NonSerialized]
    public int _AdsTimeWin;

    [NonSerialized]
    public bool _InternetRequire;

    [NonSerialized]
    public bool _StartAds;

    [NonSerialized]
    public bool _QuitAds;

    [NonSerialized]
    public bool _RewardAds;

    [NonSerialized]
    public int _LevelAds;

    [NonSerialized]
    public int _ReviveTime;

    [NonSerialized]
    public int _DiscountPrice;

    public static RemoteConfigController GetInstance()
    {
        // With no instance yet, a bare GameObject gets this component; its Awake then runs and
        // begins the Firebase setup.
        if (instance == null)
        {
            GameObject gameObject = new GameObject();
            instance = gameObject.AddComponent<RemoteConfigController>();
        }
        return instance;
    }

    private void Awake()
    {
        instance = this;

        // The continuation runs on the main thread, as both of its paths write fields and
        // PlayerPrefs.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWithOnMainThread(task =>
   {
       var dependencyStatus = task.Result;
       if (dependencyStatus == DependencyStatus.Available)
       {
           InitData();
       }
       else
       {
           Debug.LogError(String.Format(
                      "Could not resolve all Firebase dependencies: {0}",
                      dependencyStatus));
           LoadDefaultValue();
       }
   });
        DontDestroyOnLoad(gameObject);
    }

    private void InitData()
    {
        // Fields first get the saved values so the defaults sent to Firebase are the last known
        // ones, and a failed fetch keeps them.
        LoadDefaultValue();
        System.Collections.Generic.Dictionary<string, object> defaults = new System.Collections.Generic.Dictionary<string, object>();

        defaults.Add("ads_time", _AdsTime);
        defaults.Add("internet_require", _InternetRequire);
        defaults.Add("start_ads", _StartAds);
        defaults.Add("quit_ads", _QuitAds);
        defaults.Add("discount_price", _DiscountPrice);
        FirebaseRemoteConfig.SetDefaults(defaults);
        Fetch();
    }

    public void Fetch()
    {
        ConfigSettings settings = FirebaseRemoteConfig.Settings;
        settings.IsDeveloperMode = true;
        FirebaseRemoteConfig.Settings = settings;

        System.Threading.Tasks.Task fetchTask = FirebaseRemoteConfig.FetchAsync(
            TimeSpan.Zero);
        fetchTask.ContinueWithOnMainThread(task =>
        {
            if (task.IsCanceled || task.IsFaulted)
            {
                Debug.Log("Fetch failed");
            }
            else
            {
                Debug.Log("Fetch completed");
            }
            // Runs on failure too, so the fields are still refreshed from the defaults or from
            // earlier activated values, and are saved either way.
            FirebaseRemoteConfig.ActivateFetched();
            RefrectProperties();
        });
    }

    public static ConfigValue GetValue(string key)
    {
        return FirebaseRemoteConfig.GetValue(key);
    }

    private void RefrectProperties()
    {
        // The cast truncates DoubleValue, so a remote 2.9 becomes 2.
        _AdsTime = (int)FirebaseRemoteConfig.GetValue("ads_time").DoubleValue;

        _InternetRequire = FirebaseRemoteConfig.GetValue("internet_require").BooleanValue;

        _StartAds = FirebaseRemoteConfig.GetValue("start_ads").BooleanValue;

        _QuitAds = FirebaseRemoteConfig.GetValue("quit_ads").BooleanValue;

        _DiscountPrice = (int)FirebaseRemoteConfig.GetValue("discount_price").DoubleValue;
        SaveDefaultValue();
    }

    private void LoadDefaultValue()
    {
        // On first run, before anything is saved, ads_time is 3 and discount_price is 20.
        _AdsTime = PlayerPrefs.GetInt("ads_time", 3);

        // Booleans are saved with bool.ToString, which gives "True" or "False". Lowering the case
        // lets "True" match, and any other string, including the default "false", reads as false.
        _InternetRequire = PlayerPrefs.GetString("internet_require", "false").ToLower() == "true" ? true : false;

        _StartAds = PlayerPrefs.GetString("start_ads", "false").ToLower() == "true" ? true : false;

        _QuitAds = PlayerPrefs.GetString("quit_ads", "false").ToLower() == "true" ? true : false;

        _DiscountPrice = PlayerPrefs.GetInt("discount_price", 20);

    }

    private void SaveDefaultValue()
    {
        PlayerPrefs.SetInt("ads_time", _AdsTime);

        PlayerPrefs.SetString("internet_require", _InternetRequire.ToString());

        PlayerPrefs.SetString("start_ads", _StartAds.ToString());

        PlayerPrefs.SetString("quit_ads", _QuitAds.ToString());

        PlayerPrefs.SetInt("discount_price", _DiscountPrice);

        // Writes the values to storage now rather than waiting for the app to quit.
        PlayerPrefs.Save();
    }
}
