/*
 * Runs delayed and repeating callbacks driven by a per-frame tick. AddTimer stores each Timer in a
 * list. TimerManager.Update hands every listed timer the frame's elapsed time, and a Timer calls
 * its handler at most once per Update, when its collected time reaches its interval. Finished
 * timers leave the list after each pass.
 */
using System.Collections.Generic;

namespace JALMEDEX
{
    /// <summary>
    /// 定时器：time 秒后调用一次；loop 时每 time 秒调用，count 大于 0 时调用 count 次后结束
    /// </summary>
    public sealed class Timer
    {
        public delegate void TimerAction(params object[] param);

        private float m_time;
        private bool m_loop;
        private int m_count;
        private TimerAction m_handler;
        private object[] m_args;
        private float m_elapsed;
        private bool m_is_done;

        public bool att_is_done
        {
            get { return m_is_done; }
        }

        public Timer(float time, bool loop, int count, TimerAction handler, object[] args)
        {
            m_time = time;
            m_loop = loop;
            m_count = count;
            m_handler = handler;
            m_args = args;
        }

        public void Update(float fTick)
        {
            if (m_is_done)
            {
                return;
            }
            m_elapsed += fTick;
            if (m_elapsed < m_time)
            {
                return;
            }
            // Keeping the overshoot stops drift: with time 1 and ticks of 0.7, calls come at 1.4
            // and 2.1. A tick spanning several intervals still gives one call, and the remainder
            // fires on later frames.
            m_elapsed -= m_time;
            // A looping timer with count 3 stops after its third call; count 0 or less loops until
            // removed.
            if (!m_loop || (m_count > 0 && --m_count == 0))
            {
                m_is_done = true;
            }
            m_handler(m_args);
        }
    }

    /// <summary>
    /// 类名：定时器管理器
    /// </summary>
    public sealed class TimerManager : Singleton<TimerManager>
    {
        private List<Timer> m_timers = new List<Timer>();

        public Timer AddTimer(float time, bool loop, int count, Timer.TimerAction handler, params object[] args)
        {
            Timer timer = new Timer(time, loop, count, handler, args);
            m_timers.Add(timer);
            return timer;
        }

        public void RemoveTimer(Timer timer)
        {
            m_timers.Remove(timer);
        }

        public void Update(float fTick)
        {
            // 回调里新加的定时器从下一帧开始计时
            Timer[] timers = m_timers.ToArray();
            for (int i = 0; i < timers.Length; ++i)
            {
                // 回调里清掉的定时器不再调用
                if (m_timers.Contains(timers[i]))
                {
                    timers[i].Update(fTick);
                }
            }
            m_timers.RemoveAll(t => t.att_is_done);
        }

        public void Destroy()
        {
            m_timers.Clear();
        }
    }
}
