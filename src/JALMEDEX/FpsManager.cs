/*
 * Measures the frame rate: Update adds up each frame's tick, and OnGUI draws the last computed
 * rate at the top left.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 类名：帧率统计，每秒更新一次，显示在左上角
    /// </summary>
    public sealed class FpsManager : Singleton<FpsManager>
    {
        private int m_frames;
        private float m_time;
        private int m_fps;

        public void Init()
        {
            m_frames = 0;
            m_time = 0f;
            m_fps = 0;
        }

        public void Update(float fTick)
        {
            ++m_frames;
            m_time += fTick;
            if (m_time >= 1f)
            {
                // 61 frames over 1.01 s give 60.4, shown as 60. The value reads 0 until the first
                // full second has passed.
                m_fps = Mathf.RoundToInt(m_frames / m_time);
                m_frames = 0;
                m_time = 0f;
            }
        }

        public void OnGUI()
        {
            GUI.Label(new Rect(0, 0, 200, 20), "FPS: " + m_fps);
        }
    }
}
