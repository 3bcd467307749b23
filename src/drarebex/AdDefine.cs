/*
 * Shared vocabulary for ads: which kind of ad is wanted, how a play ended, and the callback shapes
 * that report a fetch or a play back to the caller.
 */
namespace drarebex {
    /// <summary>
    /// 广告类型：插屏（可跳过）与激励（不可跳过）
    /// </summary>
    public enum EAdType {
        e_canStopAble,
        e_canNotStopAble,
    }

    /// <summary>
    /// 广告播放结果
    /// </summary>
    public enum EPlayResult {
        e_complete,
        e_skip,
        e_problem,
    }

    /// <summary>
    /// 阶段取广告的结果：isGet 是否取到，isNeedPlay 取到后是否立即播放
    /// </summary>
    public delegate void DlgGetAd(bool isGet, bool isNeedPlay);
    public delegate void DlgGetAdSuccess();
    public delegate void DlgGetAdFailFinally();
    public delegate void DlgPlayAd(EPlayResult playRes);
}
