/*
 * Settings window. Return plays the close animation, and the window hides once that animation
 * completes. The music and sound toggles store 1 or 0 in player data. Any toggle event then shows
 * or hides its green background and slides its knob.
 */
using UnityEngine;

namespace JALMEDEX
{
    public sealed class WndSetting : Window<WndSetting>
    {
        public override string PrefabName { get { return "UI/WndSetting"; } }

        protected override void OnClicked(GameObject go)
        {
            base.OnClicked(go);

            switch (go.name)
            {
                case "Button_Return":
                    {
                        // Hiding is left to OnAniCompleted, so the close animation can play out
                        // before the window disappears.
                        Anim.Play("WndSetting_close");
                        break;
                    }
            }
        }

        protected override void OnAniCompleted(string name)
        {
            switch (name)
            {
                case "WndSetting_close":
                    Hide();
                    break;
            }
        }

        protected override void OnToggle(GameObject go, bool value)
        {
            switch(go.name)
            {
                case "Toggle_music":
                    if (value)
                    {
                        Singleton<PlayerDataManager>.Instance.SetSettingMusic(1);
                    }
                    else
                    {
                        Singleton<PlayerDataManager>.Instance.SetSettingMusic(0);
                    }
                    Debug.Log(Singleton<PlayerDataManager>.Instance.GetMusic);
                    break;
                case "Toggle_sound":
                    if(value)
                    {
                        Singleton<PlayerDataManager>.Instance.SetSettingSound(1);
                    }
                    else
                    {
                        Singleton<PlayerDataManager>.Instance.SetSettingSound(0);
                    }
                    Debug.Log(Singleton<PlayerDataManager>.Instance.GetSound);
                    break;
            }

            // Runs for every toggle, not just the two named above. Each toggle needs
            // Background_Green and piece_music children.
            GameObject go_green = go.gameObject.transform.Find("Background_Green").gameObject;
            GameObject go_white = go.gameObject.transform.Find("piece_music").gameObject;

            if (value)
            {
                go_green.SetActive(true);
                // The knob moves by the green width minus its own width: right when on, left when
                // off. Example: widths 120 and 50 give 70 units. The move is relative, so each
                // event must flip the state.
                go_white.transform.localPosition += Vector3.right * (go_green.GetComponent<RectTransform>().rect.width - go_white.GetComponent<RectTransform>().rect.width);
            }
            else
            {
                go_green.SetActive(false);
                go_white.transform.localPosition += Vector3.left * (go_green.GetComponent<RectTransform>().rect.width - go_white.GetComponent<RectTransform>().rect.width);
            }
        }
    }
}
