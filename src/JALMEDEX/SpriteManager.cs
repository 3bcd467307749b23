/*
 * Holds the sprites for levels, roles, skins, tasks and combos as public fields of one scene
 * component. The first instance to wake up is exposed through the static Instance property. The
 * object survives scene loads, so other code can read sprites from it at any point after that
 * Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public class SpriteManager : MonoBehaviour
    {
        public List<Sprite> m_bgBottom_spList = new List<Sprite>();
        public List<Sprite> m_bgTop_spList = new List<Sprite>();
        public List<Sprite> m_levelIcon_spList = new List<Sprite>();
        public List<Sprite> m_levelClickIcon_spList = new List<Sprite>();
        public List<Sprite> m_roleIcon_spList = new List<Sprite>();
        public List<Sprite> m_roleClickIcon_spList = new List<Sprite>();

        public Sprite m_shadow;
        public Sprite m_coin1;
        public Sprite m_coin2;
        public Sprite m_lockLevelSp;

        public List<Sprite> m_skin_btnList1 = new List<Sprite>();
        public List<Sprite> m_skin_btnList2 = new List<Sprite>();
        public Sprite m_skin_sel1;
        public Sprite m_skin_sel2;
        public Sprite m_skin_use1;
        public Sprite m_skin_use2;
        public Sprite m_skin_buy1;
        public Sprite m_skin_buy2;

        public Sprite m_task_receive;
        public Sprite m_task_uncollected;

        public List<Sprite> m_combo_spList = new List<Sprite>();
        
        static public SpriteManager Instance { get; private set; }
        
        //改用unity的预设
        private void Awake()
        {
            // A later copy only logs a warning; Instance keeps pointing at the first one, and the
            // copy itself stays alive.
            if (Instance != null)
            {
                Debug.LogWarning("SpriteManager Instance != null");
                return;
            }

            Instance = this;

            DontDestroyOnLoad(this);
        }
    }
}
