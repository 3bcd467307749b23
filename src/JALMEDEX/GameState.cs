/*
 * Lists the calls every game state answers, as GameStateManager registers, enters, exits, ticks
 * and destroys its states.
 */
namespace JALMEDEX
{
    /// <summary>
    /// 游戏状态接口
    /// </summary>
    public interface GameState
    {
        EGameStateType StateType { get; }
        void Init();
        void Destroy();
        void Enter();
        void Exit();
        void Update(float fTick);
        void FixedUpdate(float fTick);
        void LateUpdate(float fTick);
        void OnMessage(Message msg);
    }
}
