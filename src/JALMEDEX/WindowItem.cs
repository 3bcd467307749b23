/*
 * Builds a child item of a window under a given parent and remembers the owning window; the
 * constructor runs Init at once.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 窗口中的子项：在 parent 下打开自己的预设，保持预设原来的大小
    /// </summary>
    public abstract class WindowItem : WindowBase
    {
        protected WindowBase mOwner;

        protected WindowItem(WindowBase owner, GameObject parent, string rename)
        {
            mOwner = owner;
            Init(parent, rename, false);
        }
    }
}
