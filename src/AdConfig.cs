/*
 * Static, publicly writable ad settings. ReinitiateWaitingTime is the number of seconds AdLauncher
 * waits after a fetch cycle finally fails before it starts a new one; at 10, each failed cycle
 * restarts ten seconds later. The other fields group interstitial and rewarded-video IDs into sets
 * numbered 1 to 3 per prefix, alongside app IDs and two boolean flags.
 */
using UnityEngine;

public static class AdConfig {
    public static float ReinitiateWaitingTime = 10f;
    
    public static string FbInterstitialAdId_1 = "YOUR_FB_INTERSTITIAL_PLACEMENT_ID";
    public static string FbRewardedVideoAdId_1 = "YOUR_FB_REWARDED_PLACEMENT_ID_A";
    public static string FbInterstitialAdId_2 = "YOUR_FB_INTERSTITIAL_PLACEMENT_ID";
    public static string FbRewardedVideoAdId_2 = "YOUR_FB_REWARDED_PLACEMENT_ID_B";
    public static string FbInterstitialAdId_3 = "YOUR_FB_INTERSTITIAL_PLACEMENT_ID";
    public static string FbRewardedVideoAdId_3 = "YOUR_FB_REWARDED_PLACEMENT_ID_A";
    public static bool InAppPauseOnBackground = true;
    
    public static string GoogleAppId = "YOUR_ADMOB_APP_ID";
    public static string GoogleInterstitialAdId_1 = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID_1";
    public static string GoogleRewardedVideoAdId_1 = "YOUR_ADMOB_REWARDED_UNIT_ID_1";
    public static string GoogleInterstitialAdId_2 = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID_2";
    public static string GoogleRewardedVideoAdId_2 = string.Empty;
    public static string GoogleInterstitialAdId_3 = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID_3";
    public static string GoogleRewardedVideoAdId_3 = string.Empty;
    
    public static string U3dAppId = "YOUR_UNITY_ADS_GAME_ID";
    public static bool U3dIsDebug = true;
}
