/*
 * MonoBehaviour that fills m_text with entry m_id from the PropertyManager text table, using
 * att_cn when the player's language setting is 0 and att_en when it is 1. The text is set on
 * enable, then each frame the cached language is compared with the setting and the text is
 * refreshed only when it has changed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public class MyLocalization : MonoBehaviour
    {
        public int m_id;
        public Text m_text;
        /// <summary>
        /// OnEnable overwrites this from player data, so a value set in the inspector does not
        /// last.
        /// </summary>
        public int m_language = 1;
        // Use this for initialization
        void Start()
        {

        }

        private void OnEnable()
        {
            m_language = Singleton<PlayerDataManager>.Instance.att_SettingLanguage;

            switch (m_language)
            {
                case 0:
                    // The table is keyed by m_id as a string; any other language value leaves the
                    // text unchanged.
                    m_text.text = Singleton<PropertyManager>.Instance.att_textPros[m_id.ToString()].att_cn;
                    break;
                case 1:
                    m_text.text = Singleton<PropertyManager>.Instance.att_textPros[m_id.ToString()].att_en;
                    break;
            }
        }
        // Update is called once per frame
        private void Update()
        {
            if (m_language == Singleton<PlayerDataManager>.Instance.att_SettingLanguage)
            {
                return;
            }

            // Caching the new value first means the lookup below runs once per change, not every
            // frame.
            m_language = Singleton<PlayerDataManager>.Instance.att_SettingLanguage;

            switch (m_language)
            {
                case 0:
                    m_text.text = Singleton<PropertyManager>.Instance.att_textPros[m_id.ToString()].att_cn;
                    break;
                case 1:
                    m_text.text = Singleton<PropertyManager>.Instance.att_textPros[m_id.ToString()].att_en;
                    break;
            }
        }
    }
}
