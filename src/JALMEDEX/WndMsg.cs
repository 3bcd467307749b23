/*
 * Message popup. OnOpen caches the Text_Msg label, and the Return button hides the window. setMsg
 * writes en when the language setting is 1 and cn for any other value. It relies on OnOpen having
 * run first, because that is where the label is cached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public sealed class WndMsg : Window<WndMsg>
    {
        public override string PrefabName { get { return "UI/WndMsg"; } }

        private Text m_text_msg;

        protected override void OnOpen()
        {
            m_text_msg = GetText("Text_Msg");
        }

        protected override void OnClicked(GameObject go)
        {
            base.OnClicked(go);

            switch (go.name)
            {
                case "Button_Return":
                    Hide();
                    break;
            }
        }

        public void setMsg(string en, string cn)
        {
            if (Singleton<PlayerDataManager>.Instance.att_SettingLanguage == 1)
            {
                m_text_msg.text = en;
            }
            else
            {
                m_text_msg.text = cn;
            }
        }
    }
}
