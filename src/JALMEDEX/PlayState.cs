/*
 * Game state for active play: its per-frame Update passes the same tick to the asynchronous
 * loader, the level manager and the camera manager singletons in that order. Its init, destroy,
 * enter, exit, fixed-update, late-update and message hooks do nothing, so all of its work happens
 * in Update.
 */
using UnityEngine;


namespace JALMEDEX
{
	public sealed class PlayState : GameState
	{
        // 类型
        public PlayState() { }
		
		// 状态类型
        public EGameStateType StateType
        {
            get { return EGameStateType.EGST_Play; }
        }

        // 初始化
        public void Init()
        {

        }

        // 销毁
        public void Destroy()
        {
            
        }

        // 进入
        public void Enter()
        {
        }

        // 退出
        public void Exit()
        {
        }

        // 更新
        public void Update(float fTick)
        {
            Singleton<HelperAsynLoading>.Instance.Update(fTick);
            Singleton<LevelManager>.Instance.update(fTick);
            Singleton<CameraManager>.Instance.update(fTick);
        }

        public void FixedUpdate(float fTick)
        {
        }

        public void LateUpdate(float fTick)
        {

        }

        // 消息处理
        public void OnMessage(Message msg)
        {
        }
	}
}
