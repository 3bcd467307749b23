// Stand-in for an ad network (Facebook, Google, Unity Ads): no network is reached. A fetch is
// logged and answered at once, with an ad only while fill is on (the start program's `ads fill`);
// a shown ad waits for the `ad complete|skip|problem` command, which ends it.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using drarebex;

public class AdNetwork : AdStage
{
    // Whether the networks have ads to give; off at start.
    public static bool Fill;

    // Ads on screen, the last shown on top; `ad` ends the top one.
    static readonly List<KeyValuePair<AdNetwork, DlgPlayAd>> s_showing = new List<KeyValuePair<AdNetwork, DlgPlayAd>>();

    string m_name;
    readonly HashSet<EAdType> m_held = new HashSet<EAdType>();

    static AdNetwork()
    {
        Engine.Resetting += () =>
        {
            Fill = false;
            s_showing.Clear();
        };
    }

    public static AdNetwork Create(string name)
    {
        AdNetwork network = new GameObject(name).AddComponent<AdNetwork>();
        network.m_name = name;
        return network;
    }

    // Ends the ad on top of the screen; false when none shows.
    public static bool End(EPlayResult result)
    {
        if (s_showing.Count == 0)
        {
            return false;
        }
        KeyValuePair<AdNetwork, DlgPlayAd> top = s_showing[s_showing.Count - 1];
        s_showing.RemoveAt(s_showing.Count - 1);
        Debug.Log("[ad] " + top.Key.m_name + " ad ends: " + result);
        if (top.Value != null)
        {
            top.Value(result);
        }
        return true;
    }

    static string Kind(EAdType adType)
    {
        return adType == EAdType.e_canStopAble ? "interstitial" : "rewarded";
    }

    public override string getStageName()
    {
        return m_name;
    }

    public override bool init()
    {
        return true;
    }

    public override void getAd(EAdType adType, DlgGetAd getAdCallback, bool isNeedPlay)
    {
        bool filled = Fill;
        Debug.Log("[ad] " + m_name + " fetches " + Kind(adType) + " at " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s: " + (filled ? "filled" : "no fill"));
        if (filled)
        {
            m_held.Add(adType);
        }
        getAdCallback(filled, isNeedPlay);
    }

    public override bool isPlayable(EAdType adType)
    {
        return m_held.Contains(adType);
    }

    public override void playAd(EAdType adType, DlgPlayAd playAdCallback)
    {
        m_held.Remove(adType);
        Debug.Log("[ad] " + m_name + " shows " + Kind(adType) + " ad");
        s_showing.Add(new KeyValuePair<AdNetwork, DlgPlayAd>(this, playAdCallback));
    }
}
