using UnityEngine;

/// <summary>
/// 视频广告返回结果
/// </summary>
/// <param name="state"></param>
public delegate void DlgPlayAdsResult(EAdFinishState state);

/// <summary>
/// The outcome passed to DlgPlayAdsResult after a video ad finishes or fails.
/// </summary>
public enum EAdFinishState
{
    e_notnetwork,//无网络
    e_notads,//无广告

    e_complete,//完成
    e_skip,//跳过
    /// <summary>
    /// This case also covers "no ad", as well as other failures.
    /// </summary>
    e_problem,//无广告或其他问题返回
}

namespace JALMEDEX
{
    /// <summary>
    /// 消息处理代理
    /// </summary>
    public delegate void DelegateMsgHandler(Message msg);

    /// <summary>
    /// 游戏状态类型定义
    /// </summary>
    public enum EGameStateType
    {
        /// <summary>
        /// 无状态
        /// </summary>
        EGST_None,
        /// <summary>
        /// 游戏进行中
        /// </summary>
        EGST_Play,
    }

    /// <summary>
    /// 玩家状态类型定义
    /// </summary>
    public enum EPlayerState
    {
        /// <summary>
        /// The states of the player character.
        /// </summary>
        e_null,
        e_ready,//预备
        e_take_off,//起飞
        e_take_offing,//起飞中
        e_idle,//空随状态
        e_idle_to_rotate,//空随转旋转中
        e_rotate,//旋转
        e_fixed,//固定
        e_fixed_to_rotate,
        e_fixed_to_idle,
        e_death,//死亡
        e_death2,//死亡2
        e_death_idle,//静止死亡
        e_complete,//通过
    }

    /// <summary>
    /// 结算类型
    /// </summary>
    public enum ESettlementType
    {
        /// <summary>
        /// 摔死
        /// </summary>
        e_FallDead = 0,

        /// <summary>
        /// 通关
        /// </summary>
        e_SingleVictory = 1
    }

    /// <summary>
    /// 挑战的硬币类型
    /// </summary>
    public enum EStoneType
    {
        e_common,
        e_limited_time,
        e_immediately,
        e_coin,
        e_weapon
    }

    public enum EnumProgressState
    {
        e_Init ,
        e_Load,
        e_Download,
        e_Copy,
        e_Decode,
        e_Done
    }
}
