/*
 * Forwards UI control events to handler delegates held on the control's GameObject. Get returns
 * the listener already on an object or adds one, so repeated calls share one component and its
 * handlers. Each UI method takes the event's data (pointer event, toggle state, slider or
 * scrollbar value, submitted text). If a handler is assigned, it calls that handler with this
 * GameObject, so one handler can serve many controls.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace JALMEDEX
{
    public delegate void UIVoidDelegate(GameObject go);
    public delegate void UIBoolDelegate(GameObject go, bool value);
    public delegate void UIFloatDelegate(GameObject go, float value);
    public delegate void UIStringDelegate(GameObject go, string value);

    /// <summary>
    /// 把控件的事件转给窗口的处理函数
    /// </summary>
    public class WindowEventListener : MonoBehaviour
    {
        /// <summary>
        /// Each field holds one delegate: assigning replaces an earlier handler, while += chains
        /// them. This one gets true from UIButtonDown and false from UIButtonUp, so a single
        /// handler sees both press and release.
        /// </summary>
        public UIBoolDelegate onButtonPrassed;
        public UIVoidDelegate onButtonClicked;
        public UIVoidDelegate onImageEntered;
        public UIVoidDelegate onImageExited;
        public UIVoidDelegate onImageClicked;
        public UIBoolDelegate onTogglePressed;
        public UIFloatDelegate onSliderChanged;
        public UIFloatDelegate onScrollbarChanged;
        public UIStringDelegate onInputSubmited;

        public static WindowEventListener Get(GameObject go)
        {
            WindowEventListener listener = go.GetComponent<WindowEventListener>();
            if (listener == null)
            {
                listener = go.AddComponent<WindowEventListener>();
            }
            return listener;
        }

        /// <summary>
        /// The pointer event data is ignored; handlers learn only which object fired.
        /// </summary>
        public void UIButtonDown(BaseEventData data)
        {
            if (onButtonPrassed != null) onButtonPrassed(gameObject, true);
        }

        public void UIButtonUp(BaseEventData data)
        {
            if (onButtonPrassed != null) onButtonPrassed(gameObject, false);
        }

        public void UIButtonClick(BaseEventData data)
        {
            if (onButtonClicked != null) onButtonClicked(gameObject);
        }

        public void UIImageEnter(BaseEventData data)
        {
            if (onImageEntered != null) onImageEntered(gameObject);
        }

        public void UIImageExit(BaseEventData data)
        {
            if (onImageExited != null) onImageExited(gameObject);
        }

        public void UIImageClick(BaseEventData data)
        {
            if (onImageClicked != null) onImageClicked(gameObject);
        }

        public void UITogglePressed(bool value)
        {
            if (onTogglePressed != null) onTogglePressed(gameObject, value);
        }

        public void UISliderChange(float value)
        {
            if (onSliderChanged != null) onSliderChanged(gameObject, value);
        }

        public void UIScrollbarChange(float value)
        {
            if (onScrollbarChanged != null) onScrollbarChanged(gameObject, value);
        }

        public void UIInputSubmit(string value)
        {
            if (onInputSubmited != null) onInputSubmited(gameObject, value);
        }
    }
}
