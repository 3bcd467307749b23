/*
 * Animates two parts of the play HUD from Update: a height progress bar, and a coin that flies
 * across the UI to the coin counter. playHeight snaps both scrollbars to a start value and sets a
 * speed and a countdown. Update then moves the bars each frame and snaps them to the target when
 * the countdown ends. playCoin builds five control points from a world position, samples a curve
 * through them into a point list and starts the flight. Update then moves the coin one point per
 * frame, hides it at the end and credits one coin to both the level player and the saved player
 * data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public class WndHudPlay : MonoBehaviour
    {
        public Scrollbar m_scrollbar_progress1;
        public Scrollbar m_scrollbar_progress2;

        /// <summary>
        /// Set together by playHeight. While m_time is above zero, Update treats the bar animation
        /// as running; m_speed is the change per second.
        /// </summary>
        private float m_target = 0;
        private float m_time = 0f;
        private float m_speed = 0f;

        public RectTransform m_node_coinPlay;
        public RectTransform m_node_coinTarget;
        public Image m_coin;

        private bool m_is_play = false;
        /// <summary>
        /// Five control points, rebuilt by every playCoin: start, two points toward the apex, one
        /// past it, and the end.
        /// </summary>
        protected List<Vector3> m_point_list = new List<Vector3>();
        private List<Vector3> m_curve_points = new List<Vector3>();
        /// <summary>
        /// One-based: Update reads m_curve_points[m_index - 1], so the value 1 shows the first
        /// point.
        /// </summary>
        private int m_index = -1;

        /// <summary>
        /// Tilt in degrees for the coin path, picked at random per flight. The list holds no zero,
        /// so the path always bends to one side.
        /// </summary>
        private float[] angles = new float[] { -30, -25, -20, -15, -10, -5, 5, 10, 15, 20, 25, 30 };

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (m_time > 0)
            {
                // On the frame the countdown runs out, the bars are snapped to m_target, so a
                // large deltaTime cannot leave them past or short of it.
                m_time -= Time.deltaTime;
                if (m_time <= 0)
                {
                    m_time = 0;
                    m_scrollbar_progress1.size = m_target;
                    m_scrollbar_progress2.value = m_target;
                }
                else
                {
                    m_scrollbar_progress1.size += m_speed * Time.deltaTime;
                    m_scrollbar_progress2.value += m_speed * Time.deltaTime;
                }
            }

            if (m_is_play)
            {
                // With 51 curve points, m_index runs 1..51 and the coin spends 51 frames in
                // flight. The last frame shows the end point, and the coin is credited on that
                // same frame.
                m_coin.transform.localPosition = new Vector3(m_curve_points[m_index - 1].x, m_curve_points[m_index - 1].y, -1);
                m_index++;
                // The coin is credited after the final point; a new playCoin call before then
                // credits it at once and restarts the flight.
                if (m_index > m_curve_points.Count)
                {
                    m_is_play = false;
                    m_coin.gameObject.SetActive(false);

                    Singleton<LevelManager>.Instance.att_player.att_coin++;
                    Singleton<PlayerDataManager>.Instance.addCoin(1);

                    Helper.PlayAudio("jinbishouji", 3);
                }
            }
        }

        void LateUpdate()
        {

        }

        public void init()
        {
            m_scrollbar_progress1.size = 0;
            m_scrollbar_progress2.value = 0;
            m_coin.gameObject.SetActive(false);
        }

        /// <summary>
        /// Example: cur 0.2, tar 0.5, time 1.5 gives a speed of 0.2 per second. The bars start at
        /// 0.2 and reach 0.5 after 1.5 s. Update only animates when time is above zero.
        /// </summary>
        public void playHeight(float cur, float tar, float time)
        {
            m_scrollbar_progress1.size = cur;
            m_scrollbar_progress2.value = cur;
            m_speed = (tar - cur) / time;
            m_time = time;
            m_target = tar;
        }

        public void playCoin(Vector3 pos)
        {
            // A restart discards the coin still in flight, so it is credited here to keep the
            // count right.
            if (m_is_play)
            {
                Singleton<LevelManager>.Instance.att_player.att_coin++;
                Singleton<PlayerDataManager>.Instance.addCoin(1);
            }
            m_coin.gameObject.SetActive(true);
            // Converts the world position into the local space of m_node_coinPlay, using the front
            // UI camera.
            m_coin.gameObject.transform.localPosition = Helper.WorldPointToUILocalPoint(pos, m_node_coinPlay, Singleton<UIManager>.Instance.UICamera_Front);

            float angle = angles[Random.Range(0, angles.Length)];

            m_point_list.Clear();
            m_point_list.Add(m_coin.gameObject.transform.localPosition);

            Vector3 delta = Window<WndHud>.Instance.att_image_coin.transform.localPosition - m_coin.gameObject.transform.localPosition;
            // Half the chord divided by cos(angle) is the side of an isosceles triangle whose base
            // is the chord and whose base angle is the tilt. Example: a chord of 400 at 30 degrees
            // gives 200 / 0.866 ≈ 230.9.
            float distance = delta.magnitude / 2 / Mathf.Cos(angle * Mathf.Deg2Rad);

            // Rotates the chord about -Z by the tilt, so point3, placed at distance along this
            // direction, is the triangle's apex.
            Vector3 dir = Quaternion.AngleAxis(angle, Vector3.back) * delta;
            dir = dir.normalized;

            Vector3 point2 = m_coin.gameObject.transform.localPosition + dir * (distance / 2);
            Vector3 point3 = m_coin.gameObject.transform.localPosition + dir * distance;
            // point4 lies half the distance from the apex toward the coin image, while the last
            // control point is m_node_coinTarget.
            Vector3 point4 = point3 + (Window<WndHud>.Instance.att_image_coin.transform.localPosition - point3).normalized * (distance / 2);

            m_point_list.Add(point2);
            m_point_list.Add(point3);
            m_point_list.Add(point4);
            m_point_list.Add(m_node_coinTarget.gameObject.transform.localPosition);

            m_curve_points.Clear();
            int segmentsNum = 50;
            Vector3 point;
            // Four rounds of Lerp with the same t form de Casteljau's construction of a quartic
            // Bezier, sampled at t = i / 50. The loop stops before t = 1, so the end point is
            // appended afterwards, giving 51 points.
            for (int i = 0; i < segmentsNum; i++)
            {
                Vector3 p0p1 = Vector3.Lerp(m_point_list[0], m_point_list[1], (float)i / segmentsNum);
                Vector3 p1p2 = Vector3.Lerp(m_point_list[1], m_point_list[2], (float)i / segmentsNum);
                Vector3 p2p3 = Vector3.Lerp(m_point_list[2], m_point_list[3], (float)i / segmentsNum);
                Vector3 p3p4 = Vector3.Lerp(m_point_list[3], m_point_list[4], (float)i / segmentsNum);

                Vector3 m0m1 = Vector3.Lerp(p0p1, p1p2, (float)i / segmentsNum);
                Vector3 m1m2 = Vector3.Lerp(p1p2, p2p3, (float)i / segmentsNum);
                Vector3 m2m3 = Vector3.Lerp(p2p3, p3p4, (float)i / segmentsNum);

                Vector3 h0h1 = Vector3.Lerp(m0m1, m1m2, (float)i / segmentsNum);
                Vector3 h1h2 = Vector3.Lerp(m1m2, m2m3, (float)i / segmentsNum);

                point = Vector3.Lerp(h0h1, h1h2, (float)i / segmentsNum);

                m_curve_points.Add(point);
            }
            m_curve_points.Add(m_point_list[4]);

            m_is_play = true;
            m_index = 1;
        }
    }
}
