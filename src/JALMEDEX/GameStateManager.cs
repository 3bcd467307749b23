/*
 * Keeps one object per state type and forwards each frame's Update, FixedUpdate and LateUpdate to
 * the current state only. Before any state is entered, or after a change to an unregistered type,
 * these calls do nothing. Init must run before ChangeState so that a state is registered.
 */
using System.Collections.Generic;

namespace JALMEDEX
{
    /// <summary>
    /// 类名：游戏状态管理器，转发每帧调用给当前状态
    /// </summary>
    public sealed class GameStateManager : Singleton<GameStateManager>
    {
        private Dictionary<EGameStateType, GameState> m_states = new Dictionary<EGameStateType, GameState>();
        private GameState m_cur_state;

        public void Init()
        {
            // The check lets Init run twice without Dictionary.Add throwing on a duplicate key.
            // After Destroy clears the table, Init registers a fresh PlayState.
            if (!m_states.ContainsKey(EGameStateType.EGST_Play))
            {
                Register(new PlayState());
            }
        }

        private void Register(GameState state)
        {
            state.Init();
            m_states.Add(state.StateType, state);
        }

        public void ChangeState(EGameStateType type)
        {
            if (m_cur_state != null)
            {
                m_cur_state.Exit();
            }
            m_cur_state = null;
            // An unknown type leaves no current state, after the old one has already exited.
            if (m_states.TryGetValue(type, out m_cur_state))
            {
                m_cur_state.Enter();
            }
        }

        public void Update(float fTick)
        {
            if (m_cur_state != null) m_cur_state.Update(fTick);
        }

        public void FixedUpdate(float fTick)
        {
            if (m_cur_state != null) m_cur_state.FixedUpdate(fTick);
        }

        public void LateUpdate(float fTick)
        {
            if (m_cur_state != null) m_cur_state.LateUpdate(fTick);
        }

        public void Destroy()
        {
            if (m_cur_state != null)
            {
                m_cur_state.Exit();
                m_cur_state = null;
            }
            foreach (KeyValuePair<EGameStateType, GameState> kp in m_states)
            {
                kp.Value.Destroy();
            }
            m_states.Clear();
        }
    }
}
