/*
 * Sends game events to two analytics back ends: GoogleAnalyticsV3 through its shared instance and
 * Firebase Analytics through static calls. Each public method only forwards its arguments as event
 * fields, and the class keeps no state.
 */
using Firebase.Analytics;
using UnityEngine;

public class Tracking : MonoBehaviour
{
    /// <summary>
    /// Logs four separate events under one category, each labelled with the class name and carrying
    /// one metric as its numeric value.
    /// </summary>
    public void GA_EndgameTracking(string className, int state, int score, int weapon, int kill)
    {
        GoogleAnalyticsV3.instance.LogEvent("GameBalance_Class", className, "State", state);
        GoogleAnalyticsV3.instance.LogEvent("GameBalance_Class", className, "Score", score);
        GoogleAnalyticsV3.instance.LogEvent("GameBalance_Class", className, "Weapon", weapon);
        GoogleAnalyticsV3.instance.LogEvent("GameBalance_Class", className, "Kill", kill);
    }

    /// <summary>
    /// The state number is folded into the action text, so state 3 gives "State 3"; the event value
    /// is fixed at 0.
    /// </summary>
    public void GA_ReviveTracking(int state, string label) {
        GoogleAnalyticsV3.instance.LogEvent("Ads_Reward_Revive", "State "+state.ToString(), label, 0);
    }

    public void GA_DoubleBloodTracking(int state, string label)
    {
        GoogleAnalyticsV3.instance.LogEvent("Ads_Reward_x2", "State " + state.ToString(), label, 0);
    }

    public void GA_DiscountTracking(string weapon, string label)
    {
        GoogleAnalyticsV3.instance.LogEvent("Ads_Reward_Discount", weapon, label, 0);
    }

    public void GA_ShoppingTracking(string weapon) {
        GoogleAnalyticsV3.instance.LogEvent("Shop", "Buy", weapon, 0);
    }
    
    /// <summary>
    /// Builds one End_game event whose parameters are all strings, so numbers go through ToString
    /// and 12 becomes "12"; startState is sent under the name State_State.
    /// </summary>
    public void FB_EndgameTracking(int state, string className, int weapon, int score, int kill, int startState) {
        Parameter[] eventParam = {
            new Parameter("State", state.ToString()),
            new Parameter("Class", className),
            new Parameter("Weapon", weapon.ToString()),
            new Parameter("Score", score.ToString()),
            new Parameter("Kill", kill.ToString()),
            new Parameter("State_State", startState.ToString())
        };
        FirebaseAnalytics.LogEvent("End_game", eventParam);
    }

    public void FB_ShoppingTracking(string weapon) {
        // Uses the overload that takes an event name, one parameter name and that parameter's
        // value.
        FirebaseAnalytics.LogEvent("Shop","Buy", weapon);
    }

    public void FB_RewardAdsTracking(string typeAds) {
        FirebaseAnalytics.LogEvent("Ads_Reward","TypeAds", typeAds);
    }

    public void FB_NormalAdsTracking(string typeAds) {
        FirebaseAnalytics.LogEvent("Ads_Normal", "TypeAds", typeAds);
    }
}
