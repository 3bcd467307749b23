using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// UIcanvas类型
    /// </summary>
    public enum EUIcanvas
    {
        /// <summary>
        /// 界面特效
        /// </summary>
        e_ui_canvas_back,
        /// <summary>
        /// UI界面
        /// </summary>
        e_ui_canvas_front,
        /// <summary>
        /// 顶级UI界面
        /// </summary>
        e_ui_canvas_overall
    }

    /// <summary>
    /// A circle with centre o and radius r.
    /// </summary>
    public struct CircleArea
    {
        public Vector2 o;
        public float r;
    }
}
