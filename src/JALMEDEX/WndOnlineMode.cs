/*
 * Window that handles one click itself: Button_Return hides it. base.OnClicked runs first for
 * every click.
 */
using UnityEngine;

namespace JALMEDEX
{
    public sealed class WndOnlineMode : Window<WndOnlineMode>
    {
        public override string PrefabName { get { return "UI/WndOnlineMode"; } }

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
    }
}
