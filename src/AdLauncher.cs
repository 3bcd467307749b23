/*
 * Keeps one persistent MonoBehaviour that fronts AdMng for the two ad kinds, e_canStopAble and
 * e_canNotStopAble. Start asks AdMng to prefetch both kinds. When a kind's rotation reports final
 * failure, a coroutine waits AdConfig.ReinitiateWaitingTime seconds and fetches again, so
 * prefetching repeats until something succeeds. The play methods check reachability and
 * playability, store the caller's callback in a per-kind field, and translate AdMng's EPlayResult
 * into EAdFinishState when the result arrives, clearing the field after one use. AdMng.Instence
 * must already be set when Start runs.
 */
using UnityEngine;
using System.Collections;
using drarebex;
using UnityEngine.UI;

public class AdLauncher : MonoBehaviour {
    public static AdLauncher Instence{get; private set;}
    public Text m_log_text;
    private DlgPlayAdsResult m_playAdsCanStopCb;
    private DlgPlayAdsResult m_playAdsCanNotStopCb;
    void Awake() {
        // A second instance only logs; Instence keeps the first one, and this object is left in
        // place.
        if(Instence != null) {
            Debug.LogError("AdLauncher Instence != null");
            return;
        }
        Instence = this;
        // Surviving scene loads keeps the stored play callbacks and any pending retry coroutine
        // alive.
        GameObject.DontDestroyOnLoad(this.gameObject);
    }

	// Use this for initialization
	void Start () {
        // With isNeedPlay false and no success callback, this is a pure prefetch, and only the
        // final-failure path is handled.
        AdMng.Instence.startGetAd(EAdType.e_canStopAble, false, null, new DlgGetAdFailFinally(getAdFailFinallyCallback_canStop));
        AdMng.Instence.startGetAd(EAdType.e_canNotStopAble, false, null, new DlgGetAdFailFinally(getAdFailFinallyCallback_canNotStop));
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    /// <summary>
    /// Each call replaces the label text, so the UI shows only the latest message while the console
    /// keeps all of them.
    /// </summary>
    public void debugLog(string str) {
        Debug.Log(str);
        if (m_log_text != null) {
            m_log_text.text = str;
        }
    }

    public void getAdsCanStop() {
        // Fetches only when the current stage for this kind has nothing ready; a new startGetAd
        // also replaces the callbacks held by the rotation.
        if (AdMng.Instence.isPlayable(EAdType.e_canStopAble) == false) {
            AdMng.Instence.startGetAd(EAdType.e_canStopAble, false, null, new DlgGetAdFailFinally(getAdFailFinallyCallback_canStop));
        } else {
            debugLog("广告系统中 目前已存在插屏广告，无需获取");
        }
    }

    public void getAdsCanNotStop() {
        if (AdMng.Instence.isPlayable(EAdType.e_canNotStopAble) == false) {
            AdMng.Instence.startGetAd(EAdType.e_canNotStopAble, false, null, new DlgGetAdFailFinally(getAdFailFinallyCallback_canNotStop));
        } else {
            debugLog("广告系统中 目前已存在激励广告，无需获取");
        }
    }



    private void getAdFailFinallyCallback_canStop() {
        // Runs after the rotation has failed twice per registered stage; with two stages that is
        // four failures, followed by a wait of ReinitiateWaitingTime.
        StartCoroutine(delayStartGetAdCanStop());
    }
    private void getAdFailFinallyCallback_canNotStop() {
        StartCoroutine(delayGetNextAdCanNotStop());
    }

    private IEnumerator delayStartGetAdCanStop() {
        yield return new WaitForSeconds(AdConfig.ReinitiateWaitingTime);
        AdMng.Instence.startGetAd(EAdType.e_canStopAble, false, null, new DlgGetAdFailFinally(getAdFailFinallyCallback_canStop));
    }

    private IEnumerator delayGetNextAdCanNotStop() {
        yield return new WaitForSeconds(AdConfig.ReinitiateWaitingTime);
        AdMng.Instence.startGetAd(EAdType.e_canNotStopAble, false, null, new DlgGetAdFailFinally(getAdFailFinallyCallback_canNotStop));
    }



    /// <summary>
    /// With no network the callback gets e_notnetwork only and no ad is played.
    /// </summary>
    public void playAdsCanStop(DlgPlayAdsResult callback) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            if (callback != null) {
                callback(EAdFinishState.e_notnetwork);
            }
            return;
        }
        if (AdMng.Instence.isPlayable(EAdType.e_canStopAble)) {
            // Stored before playAd because the result comes back through canStopAdsPlayCallback; a
            // second call before that result replaces the first caller's callback.
            m_playAdsCanStopCb = callback;
            AdMng.Instence.playAd(EAdType.e_canStopAble, new DlgPlayAd(canStopAdsPlayCallback));
        } else {
            debugLog("广告系统中 目前没有插屏广告");
            if (callback != null) {
                callback(EAdFinishState.e_notads);
            }
        }
    }

    public void playAdsCanNotStop(DlgPlayAdsResult callback) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            if (callback != null) {
                callback(EAdFinishState.e_notnetwork);
            }
            return;
        }
        if (AdMng.Instence.isPlayable(EAdType.e_canNotStopAble)) {
            m_playAdsCanNotStopCb = callback;
            AdMng.Instence.playAd(EAdType.e_canNotStopAble, new DlgPlayAd(canNotStopAdsPlayCallback));
        } else {
            debugLog("广告系统中 目前没有激励广告");
            if (callback != null) {
                callback(EAdFinishState.e_notads);
            }
        }
    }

    /// <summary>
    /// Both complete and skip count as a normal finish for this kind, while other values leave the
    /// callback stored. Nulling it after the call makes each stored callback fire at most once.
    /// </summary>
    private void canStopAdsPlayCallback(EPlayResult playRes) {
        switch (playRes) {
            case EPlayResult.e_complete:
            case EPlayResult.e_skip: {
                    debugLog("插屏广告 正常播放");
                    if (m_playAdsCanStopCb != null) {
                        m_playAdsCanStopCb(EAdFinishState.e_complete);
                        m_playAdsCanStopCb = null;
                    }
                    break;
                }
            case EPlayResult.e_problem: {
                    debugLog("插屏广告 播放有问题");
                    if (m_playAdsCanStopCb != null) {
                        m_playAdsCanStopCb(EAdFinishState.e_problem);
                        m_playAdsCanStopCb = null;
                    }
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Unlike the interstitial mapping, skip is reported as e_skip so the caller can tell it apart
    /// from a full play.
    /// </summary>
    private void canNotStopAdsPlayCallback(EPlayResult playRes) {
        switch (playRes) {
            case EPlayResult.e_complete: {
                    debugLog("激励广告 完成播放");
                    if (m_playAdsCanNotStopCb != null) {
                        m_playAdsCanNotStopCb(EAdFinishState.e_complete);
                        m_playAdsCanNotStopCb = null;
                    }
                    break;
                }
            case EPlayResult.e_skip: {
                    debugLog("激励广告 跳过播放");
                    if (m_playAdsCanNotStopCb != null) {
                        m_playAdsCanNotStopCb(EAdFinishState.e_skip);
                        m_playAdsCanNotStopCb = null;
                    }
                    break;
                }
            case EPlayResult.e_problem: {
                    debugLog("激励广告 播放有问题");
                    if (m_playAdsCanNotStopCb != null) {
                        m_playAdsCanNotStopCb(EAdFinishState.e_problem);
                        m_playAdsCanNotStopCb = null;
                    }
                    break;
                }
            default:
                break;
        }
    }

}
