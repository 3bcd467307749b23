/*
 * Shows the task list and animates task rewards as coins flying to the coin icon. OnOpen builds
 * one Item_Task per entry in att_taskData_list, OnShow refreshes each row, and every row is asked
 * to collect once the open animation completes. playCoinCollect forwards to a WndTaskPlay
 * component, which is fetched rather than added, so the prefab must already carry it. WndTaskPlay
 * moves each node's coin children along precomputed Bezier curves and grants the task reward after
 * the last coin arrives. While any node is animating, window clicks are blocked.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    /// <summary>
    /// 任务窗口
    /// </summary>
    public sealed class WndTask : Window<WndTask>
    {
        private Text m_text_coinCount;
        private WndTaskPlay m_wndTaskPlay;
        private Image m_coinIcon;
        List<Item_Task> listItemTask = new List<Item_Task>();

        /// <summary>
        /// 预置资源名
        /// </summary>
        public override string PrefabName
        {
            get { return "UI/WndTask"; }
        }

        /// <summary>
        /// Flight target for WndTaskPlay, read through Window&lt;WndTask&gt;.Instance.
        /// </summary>
        public Image att_coinIcon
        {
            get { return m_coinIcon; }
        }

        /// <summary>
        /// 窗口被打开时触发
        /// </summary>
        protected override void OnOpen()
        {
            m_text_coinCount = GetText("Text_coinCount");
            GameObject scGo = GameObject.Find("ItemTaskContent");
            for (int i = 0; i < Singleton<PlayerDataManager>.Instance.att_taskData_list.Count; i++)
            {
                // Row names and indexes follow the task list order; for example, the first entry
                // becomes ItemTask0 with index 0.
                Item_Task itemBtn = new Item_Task(this, scGo, "ItemTask" + i, i, Singleton<PlayerDataManager>.Instance.att_taskData_list[i]);
                listItemTask.Add(itemBtn);
            }
            m_wndTaskPlay = mWndObject.GetComponent<WndTaskPlay>();
            m_coinIcon = GetImage("Image_CoinIcon");
        }

        /// <summary>
        /// 窗口被显示时触发
        /// </summary>
        protected override void OnShow()
        {
            m_text_coinCount.text = Singleton<PlayerDataManager>.Instance.coinRate(Singleton<PlayerDataManager>.Instance.att_player_coin);
            for (int i = 0; i < listItemTask.Count; i++)
            {
                listItemTask[i].initItem();
            }
        }

        /// <summary>
        /// 按钮被点击时触发
        /// </summary>
        protected override void OnClicked(GameObject go)
        {
            // Clicks are ignored while any coin flight runs, so Button_OK cannot start the close
            // animation while coins are still flying.
            if (m_wndTaskPlay.m_is_action)
            {
                return;
            }
            base.OnClicked(go);
            switch (go.name)
            {
                case "Button_OK":
                    Anim.Play("WndTask_close");
                    break;
            }
        }

        protected override void OnAniCompleted(string name)
        {
            switch (name)
            {
                case "WndTask_close":
                    // The window hides only after its close animation finishes.
                    Hide();
                    break;
                case "WndTask_open":
                    // Reward collection waits for the open animation, so coin flights start from
                    // the node positions reached after it.
                    for (int i = 0; i < listItemTask.Count; i++)
                    {
                        listItemTask[i].coinCollect();
                    }
                    break;
            }
        }

        /// <summary>
        /// 设置金币
        /// </summary>
        public void setCoin()
        {
            m_text_coinCount.text = Singleton<PlayerDataManager>.Instance.coinRate(Singleton<PlayerDataManager>.Instance.att_player_coin);
        }

        public void playCoinCollect(int index,TaskData data)
        {
            // index selects one of WndTaskPlay's four node slots.
            m_wndTaskPlay.playCoinCollect(index,data);
        }
    }

    /// <summary>
    /// 任务金币飞行动画
    /// </summary>
    public class WndTaskPlay : MonoBehaviour
    {
        /// <summary>
        /// True while any m_is_play slot is set: set when a flight starts and recomputed when one
        /// ends.
        /// </summary>
        public bool m_is_action;//是否动作中
        /// <summary>
        /// One node per slot; each node's child objects are the coins flown for that slot.
        /// </summary>
        public RectTransform[] m_nodes = new RectTransform[4];//动画节点
        /// <summary>
        /// Candidate launch angles in degrees. Each coin of one flight takes a different entry,
        /// which is removed from a copy once used.
        /// </summary>
        float[] angles1 = {-51f,-51.1f,-51.2f,-50f,-50.1f,-50.2f,-49.8f,-49.7f};
        float[] angles2 = {-51f, -51.1f, -51.2f, -50f, -50.1f, -50.2f, -49.8f, -49.7f };
        bool[] m_is_play = new bool[4];//【索引对应的是任务条索引】正在播放
        /// <summary>
        /// Per-slot frame cursor, 1-based: cursor value k places each coin at its curve point k -
        /// 1.
        /// </summary>
        int[] m_index = new int[4];
        /// <summary>
        /// Task whose reward is granted when the slot's flight ends; it is cleared after granting,
        /// so the reward is granted once.
        /// </summary>
        TaskData[] m_datas = new TaskData[4];
        List<List<GameObject>> m_coinList = new List<List<GameObject>>();
        /// <summary>
        /// Sampled curve positions per slot and per coin. They are filled on a slot's first flight
        /// and reused by later ones.
        /// </summary>
        List<List<List<Vector3>>> m_curve_points = new List<List<List<Vector3>>>();

        // Use this for initialization
        void Start()
        {
            // Treats every descendant transform of each node, except the node itself, as a coin,
            // gives it an empty curve list, and hides the node. playCoinCollect indexes these
            // lists, so it needs Start to have run.
            for (int i = 0; i < m_nodes.Length; i++)
            {
                List<GameObject> gos = new List<GameObject>();
                List<List<Vector3>> points = new List<List<Vector3>>();
                GameObject scGo = m_nodes[i].gameObject;
                Transform[] cs = scGo.GetComponentsInChildren<Transform>();
                for (int j = 0; j < cs.Length; j++)
                {
                    if (cs[j] != scGo.transform)
                    {
                        gos.Add(cs[j].gameObject);
                        points.Add(new List<Vector3>());
                    }
                }
                m_coinList.Add(gos);
                scGo.SetActive(false);
                m_curve_points.Add(points);
            }
        }

        // Update is called once per frame
        void Update()
        {
            for (int i = 0; i < m_is_play.Length; i++)
            {
                if (m_is_play[i])
                {
                    List<GameObject> gos = m_coinList[i];
                    List<List<Vector3>> points = m_curve_points[i];
                    for (int j = 0; j < gos.Count; j++)
                    {
                        // Coins have different point counts. A coin that has reached its last
                        // point stays there while the longer curves continue.
                        if (m_index[i]-1 >= points[j].Count)
                        {
                            continue;
                        }
                        gos[j].transform.position = new Vector3(points[j][m_index[i] - 1].x, points[j][m_index[i] - 1].y, 0);
                    }
                    m_index[i]++;
                    // The first coin has the fewest points, so the sound plays when it arrives.
                    if (m_index[i] == points[0].Count)
                    {
                        Helper.PlayAudio("jinbishouji",3);
                    }
                    // The flight ends once the cursor passes the point count of the last coin,
                    // which has the longest curve. For example, with 3 coins that curve has 61
                    // points, so the flight ends when m_index reaches 62.
                    if (m_index[i] > points[points.Count-1].Count)
                    {
                        m_is_play[i] = false;
                        // Array.IndexOf checks whether any other slot is still playing.
                        m_is_action = System.Array.IndexOf(m_is_play, true) >= 0;
                        m_nodes[i].gameObject.SetActive(false);
                        if (m_datas[i] != null)
                        {
                            Singleton<PlayerDataManager>.Instance.getTaskReward(m_datas[i]);
                            m_datas[i] = null;
                            for (int k = 0; k < gos.Count; k++)
                            {
                                // Coins go back to the node's origin for the next flight.
                                gos[k].transform.localPosition = Vector3.zero;
                            }
                        }
                    }
                }
            }
        }

        void LateUpdate()
        {
            
        }

        /// <summary>
        /// 播放金币飞跃动画
        /// </summary>
        public void playCoinCollect(int index,TaskData data)
        {
            if (data.m_is_action)
            {
                return;
            }
            m_datas[index] = data;
            // Curves are built only when the first coin's list is empty, so the node and icon
            // positions from the first flight are kept for later ones.
            if (m_curve_points[index][0].Count <= 0)
            {
                List<float> rs_angles;
                int randomRsAngle = Random.Range(0, 2);
                if (randomRsAngle == 0)
                {
                    rs_angles = new List<float>(angles1);
                }
                else
                {
                    rs_angles = new List<float>(angles2);
                }
                // The sample count starts at 50 and grows by 5 per coin, so with the endpoint coin
                // 0 gets 51 points, coin 1 gets 56, and so on. The staggered lengths make the
                // coins land one after another.
                int count = 2 * 25;
                for (int i = 0; i < m_coinList[index].Count; i++)
                {
                    int randomAngle = Random.Range(0, rs_angles.Count);
                    float angle = rs_angles[randomAngle];
                    rs_angles.RemoveAt(randomAngle);

                    List<Vector3> curvePoints = new List<Vector3>();//贝塞尔点集合
                    //起点
                    curvePoints.Add(m_nodes[index].gameObject.transform.position);

                    Vector3 delta = Window<WndTask>.Instance.att_coinIcon.transform.position - m_nodes[index].gameObject.transform.position;
                    // The angle is in degrees, as AngleAxis below takes it; Mathf.Cos takes
                    // radians.
                    float h = (delta.magnitude / 2) / Mathf.Cos(angle * Mathf.Deg2Rad);

                    // Rotating delta by the angle about Vector3.back gives the launch direction.
                    // With h as computed, p2 sits over the midpoint of start and target, because h
                    // times the cosine of the angle is half of |delta|. For example, |delta| 10 at
                    // -50° gives a cosine of about 0.643 and h of about 7.78. p1 lies halfway to
                    // p2 and p3 halfway from p2 to the target, giving five control points.
                    Vector3 line = (Quaternion.AngleAxis(angle, Vector3.back) * delta).normalized;
                    Vector3 p1 = m_nodes[index].gameObject.transform.position + line * (h / 2);
                    Vector3 p2 = m_nodes[index].gameObject.transform.position + line * h;
                    Vector3 p3 = p2 + (Window<WndTask>.Instance.att_coinIcon.transform.position - p2).normalized * (h / 2);

                    curvePoints.Add(p1);
                    curvePoints.Add(p2);
                    curvePoints.Add(p3);
                    curvePoints.Add(Window<WndTask>.Instance.att_coinIcon.gameObject.transform.position);
                    //贝塞尔曲线
                    for (int j = 0; j < count; j++)
                    {
                        //5个控制点，逐级线性插值
                        //线性插值计算线段1
                        Vector3 pos1 = Vector3.Lerp(curvePoints[0], curvePoints[1], (float)j / count);
                        //线性插值计算线段2
                        Vector3 pos2 = Vector3.Lerp(curvePoints[1], curvePoints[2], (float)j / count);
                        //线性插值计算线段3
                        Vector3 pos3 = Vector3.Lerp(curvePoints[2], curvePoints[3], (float)j / count);
                        //线性插值计算线段4
                        Vector3 pos4 = Vector3.Lerp(curvePoints[3], curvePoints[4], (float)j / count);
                        //由前面计算的线段构成新的起始点和终点
                        Vector3 pos31 = Vector3.Lerp(pos1, pos2, (float)j / count);
                        // The Lerp levels reduce five points to four, three, two and one, which
                        // evaluates a quartic Bezier at t = j / count.
                        Vector3 pos32 = Vector3.Lerp(pos2, pos3, (float)j / count);
                        Vector3 pos33 = Vector3.Lerp(pos3, pos4, (float)j / count);
                        //相同方法由线段构成新的控制点
                        Vector3 pos331 = Vector3.Lerp(pos31, pos32, (float)j / count);
                        Vector3 pos332 = Vector3.Lerp(pos32, pos33, (float)j / count);
                        //最终位置，即新的插值
                        Vector3 nextPos = Vector3.Lerp(pos331, pos332, (float)j / count);
                        //保存插值
                        m_curve_points[index][i].Add(nextPos);
                    }
                    // In the loop t stops at (count - 1) / count and never reaches 1, so the exact
                    // target is appended as the final point.
                    m_curve_points[index][i].Add(curvePoints[4]);
                    count += 5;
                }
            }
            m_is_play[index] = true;
            m_is_action = true;
            // The cursor starts at 1, so the first Update draws point 0.
            m_index[index] = 1;
            m_nodes[index].gameObject.SetActive(true);
        }
    }
}
