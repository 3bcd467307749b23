/*
 * Singleton MonoBehaviour that owns two AdTurns child objects, one per EAdType, and a name-keyed
 * dictionary of AdStage ad sources. appendAdInst registers a stage and hands both rotations a
 * fresh copy of all stages. startGetAd, isPlayable and playAd then route by EAdType to the
 * matching rotation. Stages must be appended before startGetAd; otherwise it logs and returns
 * without calling any callback, so a caller that relies on the final-failure callback to retry
 * gets no retry.
 */
using UnityEngine;
using System.Collections.Generic;
using drarebex;

namespace drarebex {
    /// <summary>
    /// 这是广告管理类，使用单件模式
    /// </summary>
    public class AdMng : MonoBehaviour {
        public static AdMng Instence{get; private set;}

        private AdTurns m_adTurns_canStop;      // 插屏广告的轮流类
        private AdTurns m_adTurns_canNotStop;   // 激励广告的轮流类
        private Dictionary<string, AdStage> m_stageDict = new Dictionary<string, AdStage>();

        void Awake() {
            // A duplicate only logs and builds no AdTurns of its own; Instence keeps the first
            // object.
            if (Instence != null ) {
                Debug.LogError("Instence != null");
                return;
            }
            Instence = this;
            
            m_adTurns_canStop = new GameObject("AdTurn_CanStop").AddComponent<AdTurns>();
            m_adTurns_canStop.init(EAdType.e_canStopAble);
            m_adTurns_canStop.transform.SetParent(this.transform);
            
            m_adTurns_canNotStop = new GameObject("AdTurn_CanNotStop").AddComponent<AdTurns>();
            m_adTurns_canNotStop.init(EAdType.e_canNotStopAble);
            m_adTurns_canNotStop.transform.SetParent(this.transform);
        }

        void Start() {
            
	    }

        public bool appendAdInst(AdStage stage) {
            if (stage == null) {
                Debug.LogError("createAdInst() :stage == null");
                return false;
            }

            // init runs before the name check, so a stage rejected as a duplicate has already been
            // initialized.
            if (stage.init() == false) {
                Debug.LogError("createAdInst() : stage.init() -- fail");
                return false;
            }

            if (m_stageDict.ContainsKey(stage.getStageName())) {
                Debug.LogError("createAdInst() : is already have this stage of stage name");
                return false;
            }

            m_stageDict.Add(stage.getStageName(), stage);
            stage.transform.SetParent(this.transform);

            stage.gameObject.name = stage.getStageName() + "_stage";

            // Each rotation gets its own copy of the list, in the dictionary's enumeration order.
            // Its current index is kept, and since stages are only ever added, that index stays in
            // range.
            m_adTurns_canStop.reflushStageList(new List<AdStage>(m_stageDict.Values));
            m_adTurns_canNotStop.reflushStageList(new List<AdStage>(m_stageDict.Values));
            return true;
        }

        /// <summary>
        /// With isNeedPlay true, the rotation plays the ad as soon as a fetch succeeds.
        /// </summary>
        public void startGetAd(EAdType adType, bool isNeedPlay = false, DlgGetAdSuccess getSuccessCallback = null, DlgGetAdFailFinally getFailFinallyCallback = null) {
            if (m_stageDict.Count == 0) {
                Debug.LogError("startGetAd() : m_stageDict.Count == 0");
                return;
            }

            switch (adType) {
                case EAdType.e_canStopAble: {
                        m_adTurns_canStop.startGetAd(isNeedPlay, getSuccessCallback, getFailFinallyCallback);
                        break;
                    }
                case EAdType.e_canNotStopAble: {
                        m_adTurns_canNotStop.startGetAd(isNeedPlay, getSuccessCallback, getFailFinallyCallback);
                        break;
                    }
            }
        }

        /// <summary>
        /// Only the rotation's current stage is asked; an unknown type logs a warning and returns
        /// false.
        /// </summary>
        public bool isPlayable(EAdType adType) {
            switch (adType) {
                case EAdType.e_canStopAble: {
                        return m_adTurns_canStop.isPlayable();
                    }
                case EAdType.e_canNotStopAble: {
                        return m_adTurns_canNotStop.isPlayable();
                    }
                default: {
                        Debug.LogWarning("adType value is wrong");
                        return false;
                    }
            }
        }

        /// <summary>
        /// An unknown type does nothing and never invokes playAdCallback.
        /// </summary>
        public void playAd(EAdType adType, DlgPlayAd playAdCallback) {
            switch (adType) {
                case EAdType.e_canStopAble: {
                        m_adTurns_canStop.playAd(playAdCallback);
                        break;
                    }
                case EAdType.e_canNotStopAble: {
                        m_adTurns_canNotStop.playAd(playAdCallback);
                        break;
                    }
            }
        }
    }
}
