/*
 * Flies a coin along a curve from this object's position to the HUD coin image. Start builds five
 * control points and samples a quartic Bezier curve into a list of 101 points. Update then steps
 * the first coin in m_coin_list through that list, taking at most one point per frame.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public class CoinPlay : MonoBehaviour
    {
        public List<GameObject> m_coin_list = new List<GameObject>();
        protected List<Vector3> m_point_list = new List<Vector3>();
        private float m_cur_time = 0;
        /// <summary>
        /// Filled once in Start: indices 0 to 99 hold t = 0.00 to 0.99, and index 100 holds the
        /// exact end point.
        /// </summary>
        private List<Vector3> m_curve_points = new List<Vector3>();
        private bool m_is_play = true;
        private int m_index = 1;

        // Use this for initialization
        void Start()
        {
            m_point_list.Add(transform.position);
            float x, y;
            x = m_point_list[0].x;
            y = m_point_list[0].y;

            // The three middle points repeat the start's x and y with z 0. In x and y the curve is
            // then (1 - t^4) times the start plus t^4 times the target, so at t = 0.5 the coin has
            // covered only 1/16 of the way.
            m_point_list.Add(new Vector3(x, y));
            m_point_list.Add(new Vector3(x, y));
            m_point_list.Add(new Vector3(x, y));
            Debug.Log(Window<WndHud>.Instance.att_image_coin.transform.position);
            Vector3 pos=Window<WndHud>.Instance.att_image_coin.transform.position;
            m_point_list.Add(new Vector3(pos.x, pos.y));

            for (int t = 0; t < 100; t++)
            {
                Vector3 p1p2 = Vector3.Lerp(m_point_list[0], m_point_list[1], t / 100f);
                Vector3 p2p3 = Vector3.Lerp(m_point_list[1], m_point_list[2], t / 100f);
                Vector3 p3p4 = Vector3.Lerp(m_point_list[2], m_point_list[3], t / 100f);
                Vector3 p4p5 = Vector3.Lerp(m_point_list[3], m_point_list[4], t / 100f);
                Vector3 q1 = Vector3.Lerp(p1p2, p2p3, t / 100f);
                Vector3 q2 = Vector3.Lerp(p2p3, p3p4, t / 100f);
                Vector3 q3 = Vector3.Lerp(p3p4, p4p5, t / 100f);
                Vector3 r1 = Vector3.Lerp(q1, q2, t / 100f);
                Vector3 r2 = Vector3.Lerp(q2, q3, t / 100f);
                Vector3 b = Vector3.Lerp(r1, r2, t / 100f);
                m_curve_points.Add(b);
            }
            m_curve_points.Add(m_point_list[4]);
        }
        void Update()
        {

            if (m_is_play)
            {
                m_cur_time += Time.deltaTime;
                // The timer resets to zero, so each frame advances at most one point. At 60 frames
                // per second the 100 steps take about 1.7 seconds.
                if (m_cur_time > 0.005f)
                {
                    m_cur_time = 0;
                    Vector3 p;
                    // Lerp with 1 returns its second argument, so p is just
                    // m_curve_points[m_index].
                    p = Vector3.Lerp(m_curve_points[m_index - 1], m_curve_points[m_index], 1);
                    m_coin_list[0].transform.position = new Vector3(p.x, p.y, -1f);
                    m_index++;
                    if (m_index >= m_curve_points.Count)
                    {
                        m_is_play = false;
                    }
                }
            }
        }
    }
}
