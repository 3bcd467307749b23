/*
 * Cycles fetch attempts for one EAdType through the registered stages. Each failure is counted,
 * and after 1.5 seconds the next stage is asked, wrapping to the first. Once failures reach twice
 * the stage count, the final-failure callback fires, the count resets, and the chain stops until
 * startGetAd is called again. A success resets the count and leaves the successful stage current,
 * so isPlayable and playAd use it. After a play reports its result, the rotation returns to the
 * first stage and fetches again, auto-playing only after a problem. init and reflushStageList must
 * run before startGetAd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace drarebex {
    /// <summary>
    /// 阶段 循环类
    /// </summary>
    public class AdTurns : MonoBehaviour {
        private List<AdStage> m_stageList;
        private EAdType m_adType;
        private int m_currentStageIndex;

        private DlgGetAdSuccess m_dlgGetAdSuccess;
        private DlgGetAdFailFinally m_dlgGetAdFailFinally;
        private DlgPlayAd m_dlgPlayAdUser;                  // 当getAdCallback使用了需要播放的标志后，播放结果需要反馈给此播放回调
        /// <summary>
        /// Counts consecutive failures across stages; it is reset on success and when the
        /// final-failure callback fires.
        /// </summary>
        private int m_accumGetFailCount;

        private const float m_getAdIntervalSec = 1.5f;

        public bool init(EAdType adType) {
            m_adType = adType;
            return true;
        }

        public void reflushStageList(List<AdStage> stageList) {
            m_stageList = stageList;
        }

        public void startGetAd(bool isNeedPlay = false, DlgGetAdSuccess getSuccessCallback = null, DlgGetAdFailFinally getFailFinallyCallback = null) {
            if (m_stageList.Count == 0) {
                Debug.LogError("startGetAd() : m_stageList.Count == 0");
                return;
            }
            // Replaces the callbacks from any earlier call, so a fetch still in flight reports to
            // these. The failure count and current stage are not reset here.
            m_dlgGetAdSuccess = getSuccessCallback;
            m_dlgGetAdFailFinally = getFailFinallyCallback;

            getCurrentStage().getAd(m_adType, new DlgGetAd(getAdCallback), isNeedPlay);
        }

        private void continueGetAd(bool isNeedPlay) {
            if (m_stageList.Count == 0) {
                Debug.LogError("startGetAd() : m_stageList.Count == 0");
                return;
            }
            // Starts over at the first stage, keeping the callbacks from the last startGetAd.
            returnFirstStage();

            getCurrentStage().getAd(m_adType, new DlgGetAd(getAdCallback), isNeedPlay);
        }

        private void getAdCallback(bool isGet, bool isNeedPlay) {
            if (isGet == false) {
                m_accumGetFailCount++;
                // Example with two stages, starting at index 0: failures 1 to 3 step through
                // stages 1, 0 and 1, and failure 4 reaches 2 × 2 and ends the cycle.
                if (m_accumGetFailCount >= m_stageList.Count * 2) {
                    if (m_dlgGetAdFailFinally != null) {
                        m_dlgGetAdFailFinally();
                    }
                    m_accumGetFailCount = 0;
                } else {
                    StartCoroutine(delayGetNextAd(m_adType, isNeedPlay));
                }
                
            } else {
                m_accumGetFailCount = 0;

                if (m_dlgGetAdSuccess != null) {
                    m_dlgGetAdSuccess();
                }
                
                // An automatic play reports through playAdCallBack to whatever user callback the
                // last playAd stored.
                if (isNeedPlay) {
                    getCurrentStage().playAd(m_adType, new DlgPlayAd(playAdCallBack));
                }
            }
        }

        private IEnumerator delayGetNextAd(EAdType adType, bool isNeedPlay) {
            yield return new WaitForSeconds(m_getAdIntervalSec);
            nextStage();
            getCurrentStage().getAd(adType, new DlgGetAd(getAdCallback), isNeedPlay);
        }

        public bool isPlayable() {
            if (m_stageList == null) {
                return false;
            }
            return getCurrentStage().isPlayable(m_adType);
        }

        public void playAd(DlgPlayAd playAdCallBackUser) {
            m_dlgPlayAdUser = playAdCallBackUser;
            getCurrentStage().playAd(m_adType, new DlgPlayAd(playAdCallBack));
        }

        private void playAdCallBack(EPlayResult playRes) {
            switch (playRes) {
                case EPlayResult.e_complete: {
                        continueGetAd(false);
                        break;
                    }
                case EPlayResult.e_skip: {
                        continueGetAd(false);
                        break;
                    }
                case EPlayResult.e_problem: {
                        continueGetAd(true);
                        break;
                    }
                default: {
                        break;
                    }
            }
            // Runs after the next fetch has been requested, and also for result values that
            // trigger no fetch.
            if (m_dlgPlayAdUser != null) {
                m_dlgPlayAdUser(playRes);
            }
        }

        private void returnFirstStage() {
            m_currentStageIndex = 0;
        }

        private void nextStage() {
            m_currentStageIndex++;
            if (m_currentStageIndex > m_stageList.Count - 1 ) {
                m_currentStageIndex = 0;
            }
        }

        private AdStage getCurrentStage() {
            return m_stageList[m_currentStageIndex];
        }

    }
}
