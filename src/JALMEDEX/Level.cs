/*
 * Builds a level's scene from its LevelPro under one root object. The constructor lays out map
 * prefabs cell by cell, finds the final stones, and adds two background sprites and an optional
 * decoration. The flag and crack methods then place markers on stones during play. destroy removes
 * the root with its children and empties the lookups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 一个关卡的场景：按格子摆放地图，背景，装饰，存档旗帜与裂纹
    /// </summary>
    public sealed class Level
    {
        private const string FlagPath = "Map/Flag";
        private const string CrackPath = "Map/Crack";
        private const string PrefectCrackPath = "Map/PrefectCrack";

        private LevelPro m_pro;
        private GameObject m_root;
        private Dictionary<string, Map> m_maps = new Dictionary<string, Map>();
        private List<Stone> m_top_stones = new List<Stone>();
        private GameObject m_flag;

        public LevelPro att_pro{ get{ return m_pro; } }
        public Dictionary<string, Map> att_maps{ get{ return m_maps; } }
        public List<Stone> att_top_stones{ get{ return m_top_stones; } }

        public Level(LevelPro pro)
        {
            m_pro = pro;
            m_root = new GameObject("Level_" + pro.att_id);

            // 第0行在最下面，行按 Height 向上叠，列按 Width 向右排
            for (int i = 0; i < pro.att_grids.Count; ++i)
            {
                List<SMap> row = pro.att_grids[i];
                for (int j = 0; j < row.Count; ++j)
                {
                    GameObject go = create("Map/" + row[j].m_name, m_root.transform);
                    go.name = row[j].m_alias;
                    // Row i, column j sits at (j × Width, i × Height), so the third map of the
                    // second row lands at (2 × Width, 1 × Height).
                    go.transform.localPosition = new Vector3(j * Global.Width, i * Global.Height, 0f);
                    // Aliases are the keys that birth and final places refer to, and a repeated
                    // alias makes Dictionary.Add throw.
                    m_maps.Add(row[j].m_alias, go.GetComponent<Map>());
                }
            }

            for (int i = 0; i < pro.att_sFinalPlaces.Count; ++i)
            {
                SFinalPlace final = pro.att_sFinalPlaces[i];
                // m_num counts from 1, so stone number 1 is m_stone[0].
                m_top_stones.Add(m_maps[final.m_map_name].m_stone[final.m_num - 1]);
            }

            // The background ids index SpriteManager's lists, so an id past the end of a list
            // throws.
            createBg("BgBottom", SpriteManager.Instance.m_bgBottom_spList[pro.att_bgBottomId], pro.att_bgBottomPos);
            createBg("BgTop", SpriteManager.Instance.m_bgTop_spList[pro.att_bgTopId], pro.att_bgTopPos);
            Singleton<CameraManager>.Instance.GameCamera.backgroundColor = pro.att_bg_color;

            if (!string.IsNullOrEmpty(pro.att_decorateLevel))
            {
                create("Decorate/" + pro.att_decorateLevel, m_root.transform);
            }
        }

        private GameObject create(string path, Transform parent)
        {
            GameObject go = GameObject.Instantiate(Singleton<ResourceManager>.Instance.LoadGameObject(path) as GameObject);
            // Passing false to SetParent keeps the prefab's local position, rotation and scale
            // relative to the new parent.
            go.transform.SetParent(parent, false);
            return go;
        }

        private void createBg(string name, Sprite sprite, Vector3 pos)
        {
            GameObject bg = new GameObject(name);
            bg.AddComponent<SpriteRenderer>().sprite = sprite;
            bg.transform.SetParent(m_root.transform, false);
            bg.transform.localPosition = pos;
        }

        // 存档点的旗帜只有一面，放到石头上
        private void placeFlag(Stone stone, string clip)
        {
            // The one flag is created on first use and only moved afterwards, so reaching a new
            // save point takes it off the previous stone.
            if (m_flag == null)
            {
                m_flag = create(FlagPath, stone.transform);
            }
            m_flag.transform.SetParent(stone.transform, false);
            m_flag.transform.localPosition = Vector3.zero;
            Animator anim = m_flag.GetComponent<Animator>();
            if (anim != null)
            {
                anim.Play(clip);
            }
        }

        private void placeCrack(Stone stone, string path, string clip)
        {
            // Each call makes a new crack object; unlike the flag, cracks are not reused.
            GameObject crack = create(path, stone.transform);
            crack.transform.localPosition = Vector3.zero;
            Animator anim = crack.GetComponent<Animator>();
            // With a null clip nothing is played, so the crack shows whatever state its Animator
            // starts in.
            if (anim != null && clip != null)
            {
                anim.Play(clip);
            }
            stone.att_is_crack = true;
        }

        // 续玩时已在存档点
        public void createFlag(Stone stone)
        {
            placeFlag(stone, "Flag_idle");
        }

        // 刚到达新的存档点
        public void insertionFlag(Stone stone)
        {
            placeFlag(stone, "Flag_insertion");
        }

        public void createCrack(Stone stone)
        {
            placeCrack(stone, CrackPath, null);
        }

        public void insertionCrack(Stone stone)
        {
            placeCrack(stone, CrackPath, "Crack_insertion");
        }

        public void createPrefectCrack(Stone stone)
        {
            placeCrack(stone, PrefectCrackPath, null);
        }

        public void destroy()
        {
            GameObject.Destroy(m_root);
            m_maps.Clear();
            m_top_stones.Clear();
            // Dropping the flag reference makes the next placeFlag create a fresh flag.
            m_flag = null;
        }
    }
}
