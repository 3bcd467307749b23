/*
 * Gives each concrete window type one lazily created instance and a life cycle on top of
 * WindowBase. Open builds the window's object under the canvas root chosen by UIManager, runs
 * OnOpen, then shows or hides it. Show reactivates it above its siblings and runs OnShow.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 窗口基类：每种窗口一个实例，Open 之后用 Show / Hide 切换
    /// </summary>
    public abstract class Window<T> : WindowBase where T : WindowBase, new()
    {
        private static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new T();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 窗口对象已经打开
        /// </summary>
        public static bool Exist
        {
            // Reads the field rather than Instance, so checking never creates the window.
            get { return mInstance != null && mInstance.WndObject != null; }
        }

        public void Open(EUIcanvas canvas, bool show)
        {
            Init(Singleton<UIManager>.Instance.GetCanvasRoot(canvas), null, true);
            mWndObject.SetActive(true);
            OnOpen();
            if (show)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        public void Show()
        {
            mWndObject.SetActive(true);
            // Last sibling is drawn above the other windows under the same root.
            mWndObject.transform.SetAsLastSibling();
            OnShow();
        }

        public void Hide()
        {
            mWndObject.SetActive(false);
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnShow()
        {
        }
    }
}
