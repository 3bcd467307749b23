/*
 * Test panel behaviour whose button handlers forward to AdLauncher.Instence and show each reported
 * EAdFinishState as a message. Messages go into a ring of Text labels: debugLog writes to the next
 * label and wraps to the first after the last, and clearDebugLog empties every label and restarts
 * at the first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class TestMyAds : MonoBehaviour {
    public List<Text> m_log_text;
    private int m_cur_logIndex;

    // Use this for initialization
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void debugLog(string str) {
        // Checked before writing so the index wraps; with three labels, the fourth message
        // overwrites label 0. An empty list still resets to 0, and the indexing then throws
        // ArgumentOutOfRangeException.
        if (m_cur_logIndex >= m_log_text.Count) {
            m_cur_logIndex = 0;
        }
        m_log_text[m_cur_logIndex].text = str;
        m_cur_logIndex++;
    }

    public void clearDebugLog() {
        m_cur_logIndex = 0;
        for (int i = 0; i < m_log_text.Count; i++) {
            m_log_text[i].text = string.Empty;
        }
    }

    /// <summary>
    /// Has an effect only if no ad of this kind is ready; otherwise AdLauncher just logs.
    /// </summary>
    public void OnClickGetAdsCanStop() {
        AdLauncher.Instence.getAdsCanStop();
    }

    public void OnClickGetAdsCanNotStop() {
        AdLauncher.Instence.getAdsCanNotStop();
    }

    public void OnClickPlayAdsCanStop() {
        // The lambda may run at once, when there is no network or no ad, or later when the play
        // result arrives.
        AdLauncher.Instence.playAdsCanStop((EAdFinishState state) => {
            switch (state) {
                case EAdFinishState.e_notnetwork: {
                        debugLog("没有网络");
                        break;
                    }
                case EAdFinishState.e_notads: {
                        debugLog("没有插屏广告");
                        break;
                    }
                case EAdFinishState.e_complete: {
                        debugLog("插屏广告播放完成");
                        break;
                    }
                case EAdFinishState.e_skip: {
                        debugLog("插屏广告播放跳过");
                        break;
                    }
                case EAdFinishState.e_problem: {
                        debugLog("插屏广告播放异常");
                        break;
                    }
                default: {
                        break;
                    }
            }
        });
    }

    /// <summary>
    /// Same as the interstitial handler, but it reaches the rewarded path, where skip arrives as
    /// its own state.
    /// </summary>
    public void OnClickPlayAdsCanNotStop() {
        AdLauncher.Instence.playAdsCanNotStop((EAdFinishState state) => {
            switch (state) {
                case EAdFinishState.e_notnetwork: {
                        debugLog("没有网络");
                        break;
                    }
                case EAdFinishState.e_notads: {
                        debugLog("没有激励广告");
                        break;
                    }
                case EAdFinishState.e_complete: {
                        debugLog("激励广告播放完成");
                        break;
                    }
                case EAdFinishState.e_skip: {
                        debugLog("激励广告播放跳过");
                        break;
                    }
                case EAdFinishState.e_problem: {
                        debugLog("激励广告播放异常");
                        break;
                    }
                default: {
                        break;
                    }
            }
        });
    }
}
