/*
 * Runs one level at a time. start builds the Level and the Player and works out the start and end
 * heights. update turns presses and releases of mouse button 0 into player actions. destroy
 * removes the player, its shadow and the level.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 类名：关卡管理器
    /// 职责：创建与销毁关卡和角色，把按下与松开交给角色
    /// </summary>
    public sealed class LevelManager : Singleton<LevelManager>
    {
        private Level m_level;
        private Player m_player;
        private bool m_is_input;
        private bool m_is_take_off;     // 下一次按下是否起飞
        private float m_init_height;
        private float m_end_height;

        public Level att_level{ get{ return m_level; } }
        public Player att_player{ get{ return m_player; } }
        public bool att_is_input{ get{ return m_is_input; } }
        public float att_init_height{ get{ return m_init_height; } }
        public float att_end_height{ get{ return m_end_height; } }

        public void start(string levelId, bool isAuto)
        {
            Global.InitTaskSingleDatas();
            LevelPro pro = Singleton<PropertyManager>.Instance.getLevelPro(levelId);
            m_level = new Level(pro);

            SBirthPlace birth = pro.att_sbirthPlaces[0];
            // The birth stone is found by map alias and 1-based number, and its world y is the
            // starting height.
            m_init_height = m_level.att_maps[birth.m_map_name].m_stone[birth.m_num - 1].transform.position.y;
            m_end_height = m_init_height;
            // The end height is the highest of the start height and every final stone: a start at
            // y 2 with final stones at 40 and 38 gives 40.
            for (int i = 0; i < m_level.att_top_stones.Count; ++i)
            {
                m_end_height = Mathf.Max(m_end_height, m_level.att_top_stones[i].transform.position.y);
            }

            GameObject go = GameObject.Instantiate(Singleton<ResourceManager>.Instance.LoadGameObject("Role/Player") as GameObject);
            m_player = go.GetComponent<Player>();
            m_is_input = false;
            // 从存档点续玩时没有起飞
            m_is_take_off = m_player.init(0, m_init_height, isAuto);
        }

        public void update(float fTick)
        {
            if (m_player == null)
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                m_is_input = true;
                // Only one press takes off; every later press starts turning.
                if (m_is_take_off)
                {
                    m_is_take_off = false;
                    m_player.takeOff();
                }
                else
                {
                    m_player.startTurning();
                }
            }
            else if (Input.GetMouseButtonUp(0) && m_is_input)
            {
                m_is_input = false;
                m_player.endTurning();
            }
        }

        public void destroy()
        {
            if (m_player != null)
            {
                if (m_player.att_shadow != null)
                {
                    // The shadow is destroyed on its own, before the player object.
                    GameObject.Destroy(m_player.att_shadow.gameObject);
                }
                GameObject.Destroy(m_player.gameObject);
                m_player = null;
            }
            if (m_level != null)
            {
                m_level.destroy();
                m_level = null;
            }
            m_is_input = false;
        }
    }
}
