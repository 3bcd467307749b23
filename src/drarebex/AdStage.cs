/*
 * Abstract ad source: AdMng registers it under getStageName once init returns true, and AdTurns
 * calls getAd, isPlayable and playAd on it.
 */
using UnityEngine;
using drarebex;

namespace drarebex {
    /// <summary>
    /// 广告管理类 -- 阶段类
    /// </summary>
    public abstract class AdStage : MonoBehaviour {
        public abstract string getStageName();
        public abstract bool init();
        public abstract void playAd(EAdType adType, DlgPlayAd playAdCallback);
        public abstract void getAd(EAdType adType, DlgGetAd getAdCallback, bool isNeedPlay);
        public abstract bool isPlayable(EAdType adType);
    }
}
