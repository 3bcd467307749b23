/*
 * Passes the end of an animation clip on to whoever set onCompleted. Get returns the listener the
 * object already has or adds one, so repeated calls share the same listener. AniPlayCompleted
 * hands the clip name on and does nothing when no delegate is set.
 */
using UnityEngine;

namespace JALMEDEX
{
    public delegate void AniStringDelegate(string name);

    /// <summary>
    /// 接收动画片段末尾的事件，转给窗口的 OnAniCompleted
    /// </summary>
    public class AniEventListener : MonoBehaviour
    {
        public AniStringDelegate onCompleted;

        public static AniEventListener Get(GameObject go)
        {
            AniEventListener listener = go.GetComponent<AniEventListener>();
            if (listener == null)
            {
                listener = go.AddComponent<AniEventListener>();
            }
            return listener;
        }

        // 由动画事件 AniPlayCompleted 调用，参数是片段名
        public void AniPlayCompleted(string name)
        {
            if (onCompleted != null)
            {
                onCompleted(name);
            }
        }
    }
}
