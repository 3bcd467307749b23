/*
 * Static helpers shared across the game: transform and geometry math, audio and Spine animation
 * shortcuts, timed screen transitions, and LitJson read and write helpers. Audio calls put
 * "Audio/" in front of the name and forward to the AudioManager singleton, and background music
 * sources are remembered so each is marked to survive scene loads once. Each screen transition
 * shows the loading window and plays its close animation, then uses TimerManager to schedule the
 * window swap, the open animation and the final hide at fixed delays. The JSON writers wrap a
 * Vector3, Color or list in a one-element array holding an object, and the matching readers index
 * jd[0] to unwrap it, converting each value from its string form.
 */
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public static class Helper
    {
        /// <summary>
        /// Every AudioSource returned by PlayBgm; membership decides whether DontDestroyOnLoad
        /// still has to be applied. Nothing in this class removes entries.
        /// </summary>
        static List<AudioSource> m_bgm_list = new List<AudioSource>();

        /// <summary>
        /// Reparents child while keeping its local scale, rotation and position numbers as they
        /// were; assigning transform.parent on its own keeps the world pose instead, which would
        /// change those local values under a parent with a different transform. Returns the same
        /// child.
        /// </summary>
        public static GameObject AddChild(GameObject child, GameObject parent)
        {
            var localScale = child.transform.localScale;
            var localPosition = child.transform.localPosition;
            var localRotation = child.transform.localRotation;

            child.transform.parent = parent.transform;

            child.transform.localScale = localScale;
            child.transform.localRotation = localRotation;
            child.transform.localPosition = localPosition;

            return child;
        }

        /// <summary>
        /// Returns the first transform, in GetComponentsInChildren order, whose name matches
        /// exactly; tf itself is in that array and can match. Inactive objects are skipped unless
        /// includeInactive is true, and null comes back when nothing matches.
        /// </summary>
        public static Transform Find(Transform tf, string name, bool includeInactive = false)
        {
            var transforms = tf.GetComponentsInChildren<Transform>(includeInactive);

            for (int i = 0; i < transforms.Length; ++i)
            {
                if (transforms[i].name == name)
                {
                    return transforms[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 获取两点贝塞尔曲线插值
        /// </summary>
        /// <param name="p0">起点位置</param>
        /// <param name="p1">控制点位置</param>
        /// <param name="p2">终点位置</param>
        /// <param name="t">0-1 插值进度</param>
        /// <returns></returns>
        public static Vector3 BezierCurve(Vector3 p0, Vector3 p1, Vector3 p2, float t)
        {
            // Quadratic Bezier weights (1-t)^2, 2t(1-t) and t^2 always sum to 1; at t = 0.5 they
            // are 0.25, 0.5 and 0.25, giving the point halfway between p1 and the midpoint of p0
            // and p2. t is not clamped, so values outside 0-1 extrapolate.
            float tPow = (1 - t) * (1 - t);
            float tt = t * (1 - t);
            float ttPow = t * t;

            return tPow * p0 + 2 * tt * p1 + ttPow * p2;
        }

        /// <summary>
        /// 播放背景音乐
        /// </summary>
        /// <param name="name">名称</param>
        public static void PlayBgm(string name)
        {
            AudioSource audioSource = Singleton<AudioManager>.Instance.PlayBgm("Audio/" + name);
            // An already listed source needs nothing more; a new one is kept across scene loads
            // and recorded so this happens once per source.
            if (m_bgm_list.Contains(audioSource) == false)
            {
                GameObject.DontDestroyOnLoad(audioSource.gameObject);
                m_bgm_list.Add(audioSource);
            }
        }

        /// <summary>
        /// 停止背景音乐
        /// </summary>
        public static void StopBgm()
        {
            Singleton<AudioManager>.Instance.StopBgm();
        }

        /// <summary>
        /// 播放一次性
        /// </summary>
        /// <param name="name">名称</param>
        public static void PlayAudio(string name, int instanceCount = 3)
        {
            Singleton<AudioManager>.Instance.Play("Audio/" + name, instanceCount);
        }

        /// <summary>
        /// 停止一次性
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="justStopFirst">只停止第一个开始的</param>
        public static void StopAudio(string name, bool justStopFirst = false)
        {
            Singleton<AudioManager>.Instance.Stop("Audio/" + name, justStopFirst);
        }

        /// <summary>
        /// Sorts a[low..high] inclusive in ascending order, in place; pass 0 and a.Length - 1 for a
        /// whole array, and an empty or single-element range returns at once. The pivot a[low] is
        /// copied to key, leaving a hole: the right scan moves the first value below key into the
        /// hole, the left scan moves the first value above key into the new hole, and key fills the
        /// last hole where the indices meet. Example [3,1,4,2]: 2 moves left, 4 moves right, 3
        /// lands at index 2, giving [2,1,3,4], then both sides recurse.
        /// </summary>
        public static void Quicksort(int[] a, int low, int high)
        {
            if (low >= high)
            {
                return;
            }
            int firstsIndex = low;
            int lastIndex = high;
            int key = a[low];

            while (firstsIndex < lastIndex)
            {
                while (firstsIndex < lastIndex && a[lastIndex] >= key)
                {
                    lastIndex--;
                }

                a[firstsIndex] = a[lastIndex];//交换比key小的记录到左端
                while (firstsIndex < lastIndex && a[firstsIndex] <= key)
                {
                    firstsIndex++;
                }

                a[lastIndex] = a[firstsIndex];//交换比key大的记录到右端

            }

            a[firstsIndex] = key;//关键字key归位
            Quicksort(a, low, firstsIndex - 1);  // 对key左边的记录递归排序
            Quicksort(a, firstsIndex + 1, high);  // 对key右边的记录递归排序

        }

        /// <summary>
        /// 时间格式显示
        /// </summary>
        /// <param name="uiText">ui文本</param>
        /// <param name="time">时间</param>
        public static void showTimeFormat(Text uiText, float time)
        {
            // Zero and negative times show all zeros.
            if (time <= 0)
            {
                uiText.text = "00:00:00";
            }
            else
            {
                // Example time 3725.9: hour = 1, min = (3725.9 - 3600) / 60 = 2.09 truncated to 2,
                // sec = 3725.9 % 60 = 5.9 truncated to 5, shown as "01:02:05". Hours above 99 show
                // more than two digits.
                int hour = (int)(time / 3600);
                int min = (int)((time - (hour * 3600)) / 60);
                int sec = (int)((time % 60));

                string hourzero = hour.ToString();
                string minzero = min.ToString();
                string seczero = sec.ToString();

                if (hour <= 9)
                {
                    // Adding the int 0 to a string concatenates "0", padding values 0-9 to two
                    // digits.
                    hourzero = 0 + hourzero;
                }
                if (min <= 9)
                {
                    minzero = 0 + minzero;
                }
                if (sec <= 9)
                {
                    seczero = 0 + seczero;
                }

                uiText.text = hourzero + ":" + minzero + ":" + seczero;

            }
        }

        /// <summary>
        /// 播放spine动画曲线（会中断之前的动画）
        /// </summary>
        /// <param name="skeletonAnimation">spine动画曲线数据</param>
        /// <param name="name">动作名称</param>
        /// <param name="loop">是否循环</param>
        public static Spine.TrackEntry playSpineAnimation(SkeletonAnimation skeletonAnimation, string name, bool loop = false)
        {
            // Resetting bones and slots to the setup pose and clearing all tracks before setting
            // track 0 means no pose or mixing from an earlier animation carries over. The returned
            // TrackEntry lets callers attach events or change timing.
            skeletonAnimation.skeleton.SetToSetupPose();
            skeletonAnimation.state.ClearTracks();
            return skeletonAnimation.state.SetAnimation(0, name, loop);
        }

        /// <summary>
        /// Same as the SkeletonAnimation overload but for the UI component, and loop has no default
        /// here.
        /// </summary>
        public static Spine.TrackEntry playSpineAnimation(SkeletonGraphic skeletonGraphic, string name, bool loop)
        {
            skeletonGraphic.Skeleton.SetToSetupPose();
            skeletonGraphic.AnimationState.ClearTracks();
            return skeletonGraphic.AnimationState.SetAnimation(0, name, loop);
        }

        /// <summary>
        /// Only replaces track 0, without resetting the pose or clearing other tracks, so the
        /// current pose and any other tracks stay in effect.
        /// </summary>
        public static void playSpineAnimationNoExcess(SkeletonAnimation skeletonAnimation, string name, bool loop)
        {
            skeletonAnimation.state.SetAnimation(0, name, loop);
        }

        public static void playSpineAnimationNoExcess(SkeletonGraphic skeletonGraphic, string name, bool loop)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, name, loop);
        }

        /// <summary>
        /// Storing the name in initialSkinName makes a later reinitialization of the component come
        /// back with this skin; resetting slots to the setup pose then makes the new skin's
        /// attachments show at once.
        /// </summary>
        public static void changeSpineSkin(SkeletonAnimation skeletonAnimation, string skinName)
        {
            skeletonAnimation.skeleton.SetSkin(skinName);
            skeletonAnimation.initialSkinName = skinName;

            skeletonAnimation.skeleton.SetSlotsToSetupPose();
        }

        public static void changeSpineSkin(SkeletonGraphic skeletonGraphic, string skinName)
        {
            skeletonGraphic.Skeleton.SetSkin(skinName);
            skeletonGraphic.initialSkinName = skinName;

            skeletonGraphic.Skeleton.SetSlotsToSetupPose();
        }

        /// <summary>
        /// 求两条线段的交点
        /// </summary>
        /// <param name="p0_x"></param>
        /// <param name="p0_y"></param>
        /// <param name="p1_x"></param>
        /// <param name="p1_y"></param>
        /// <param name="p2_x"></param>
        /// <param name="p2_y"></param>
        /// <param name="p3_x"></param>
        /// <param name="p3_y"></param>
        /// <param name="i_x"></param>
        /// <param name="i_y"></param>
        /// <returns></returns>
        public static bool getLineIntersection(float p0_x, float p0_y, float p1_x, float p1_y,
                              float p2_x, float p2_y, float p3_x, float p3_y, ref float i_x, ref float i_y)
        {
            // Parametric test of segment p0-p1 against segment p2-p3. denom is the 2D cross
            // product of the two directions and is zero for parallel, collinear or zero-length
            // segments. s_numer / denom is the position along p2-p3 and t_numer / denom the
            // position along p0-p1, and both must lie in 0-1: the sign checks reject negative
            // values without dividing, and the magnitude checks reject values above 1. i_x and i_y
            // are written only when true is returned.
            float s02_x, s02_y, s10_x, s10_y, s32_x, s32_y, s_numer, t_numer, denom, t;
            s10_x = p1_x - p0_x;
            s10_y = p1_y - p0_y;
            s32_x = p3_x - p2_x;
            s32_y = p3_y - p2_y;

            denom = s10_x * s32_y - s32_x * s10_y;
            if (denom == 0.0f)
                return false; // Parallel or collinear

            bool denomPositive = denom > 0;

            s02_x = p0_x - p2_x;
            s02_y = p0_y - p2_y;
            s_numer = s10_x * s02_y - s10_y * s02_x;
            if ((s_numer < 0.0f) == denomPositive)
                return false; // No collision

            t_numer = s32_x * s02_y - s32_y * s02_x;
            if ((t_numer < 0.0f) == denomPositive)
                return false; // No collision

            if (Mathf.Abs(s_numer) > Mathf.Abs(denom) ||
                Mathf.Abs(t_numer) > Mathf.Abs(denom))
                return false; // No collision
                              // Collision detected
            t = t_numer / denom;

            // Example (0,0)-(2,2) against (0,2)-(2,0): denom = -8, s_numer = -4, t_numer = -4, t =
            // 0.5, so the point is (1,1).
            i_x = p0_x + (t * s10_x);
            i_y = p0_y + (t * s10_y);

            return true;
        }

        /// <summary>
        /// 计算三角形面积
        /// </summary>
        /// <param name="pt0"></param>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        static float CalculateArea(Vector3 pt0, Vector3 pt1, Vector3 pt2, Vector3 scale)
        {
            // Each axis is scaled before lengths are measured, so the area is in scaled units;
            // Heron's formula then works from the three side lengths, for example sides 3, 4, 5
            // give s = 6 and area sqrt(6*3*2*1) = 6.
            pt0 = new Vector3(pt0.x * scale.x, pt0.y * scale.y, pt0.z * scale.z);
            pt1 = new Vector3(pt1.x * scale.x, pt1.y * scale.y, pt1.z * scale.z);
            pt2 = new Vector3(pt2.x * scale.x, pt2.y * scale.y, pt2.z * scale.z);
            float mag_a = (pt0 - pt1).magnitude;
            float mag_b = (pt1 - pt2).magnitude;
            float mag_c = (pt2 - pt0).magnitude;
            float s = (mag_a + mag_b + mag_c) / 2f;
            return Mathf.Sqrt(s * (s - mag_a) * (s - mag_b) * (s - mag_c));
        }

        /// <summary>
        /// 计算总面积
        /// </summary>
        /// <param name="mff"></param>
        /// <param name="lossyScale"></param>
        /// <returns></returns>
        public static float CalculateSumArea(MeshFilter mff, Vector3 lossyScale)
        {
            // Adds the area of each triangle in each submesh, reading the index list in groups of
            // three. lossyScale is applied per axis to the mesh's local vertices.
            float result = 0;
            Vector3[] vertices = mff.mesh.vertices;
            int[] triangles = mff.mesh.triangles;
            for (int m = 0; m < mff.mesh.subMeshCount; m++)
            {
                int[] meshlist = mff.mesh.GetTriangles(m);
                for (var j = 0; j < meshlist.Length; j += 3)
                {
                    result += CalculateArea(vertices[meshlist[j]], vertices[meshlist[j + 1]], vertices[meshlist[j + 2]], lossyScale);
                }
            }
            return result;
        }

        //World pos to canvas UI pos
        public static Vector2 WorldToUGUIPosition(RectTransform canvasRectTransform, Camera camera, Vector3 worldPosition)
        {
            // Viewport coordinates (0-1) are scaled by the canvas rect size, measured from its
            // bottom-left corner; for example viewport (0.5, 0.25) on a 1920x1080 rect gives (960,
            // 270). Depth is dropped.
            Vector2 viewportPosition = camera.WorldToViewportPoint(worldPosition);
            return new Vector2(canvasRectTransform.rect.width * viewportPosition.x, canvasRectTransform.rect.height * viewportPosition.y);
        }

        //World to UI local pos
        public static Vector3 WorldPointToUILocalPoint(Vector3 point, RectTransform parent, Camera uiCamera)
        {
            // The world point is projected with Camera.main; uiCamera is only used to map that
            // screen point into parent's local space. The returned z is 0 because localPoint is a
            // Vector2.
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(point);
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPoint, uiCamera, out localPoint);
            return localPoint;
        }

        /// <summary>
        /// 获取鼠标点世界坐标
        /// </summary>
        public static Vector2 GetMousePosition()
        {
            // The conversion to Vector2 drops z.
            return Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        /// <summary>
        /// 开局页面跳转
        /// </summary>
        /// <param name="id"></param>
        public static void StartLocalMode(string id)
        {
            // Timeline from the call: the loading window opens and plays its close animation; at
            // 0.217 s home is hidden, the HUD shown and level id started with Global.IsAuto; at
            // 0.467 s the open animation plays; at 1.267 s the loading window is hidden.
            Window<WndLoading>.Instance.Show();
            Window<WndLoading>.Instance.Anim.Play("anim_node_loading_close");
            Singleton<TimerManager>.Instance.AddTimer(0.217f, false, 0, delegate (object[] param)
            {
                Window<WndHome>.Instance.Hide();
                Window<WndHud>.Instance.Show();
                Singleton<LevelManager>.Instance.start(id, Global.IsAuto);
            });
            Singleton<TimerManager>.Instance.AddTimer(0.467f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Anim.Play("anim_node_loading_open");
            });
            Singleton<TimerManager>.Instance.AddTimer(1.267f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Hide();
            });
        }

        /// <summary>
        /// 返回主页
        /// </summary>
        public static void ReturnWndHome()
        {
            // Same timeline as StartLocalMode, but at 0.217 s the current level is destroyed and
            // the settlement and HUD windows give way to home, and after the final hide
            // ReturnHomeOpenTask may show the task window.
            Window<WndLoading>.Instance.Show();
            Window<WndLoading>.Instance.Anim.Play("anim_node_loading_close");
            Singleton<TimerManager>.Instance.AddTimer(0.217f, false, 0, delegate (object[] param)
            {
                Singleton<LevelManager>.Instance.destroy();
                Window<WndSettlement>.Instance.Hide();
                Window<WndHud>.Instance.Hide();
                Window<WndHome>.Instance.Show();
            });
            Singleton<TimerManager>.Instance.AddTimer(0.467f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Anim.Play("anim_node_loading_open");
            });
            Singleton<TimerManager>.Instance.AddTimer(1.267f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Hide();
                ReturnHomeOpenTask();
            });
        }

        /// <summary>
        /// 返回主页然后打开单个冒险
        /// </summary>
        public static void ReturnWndHomeAndLoaclMode()
        {
            // Same as ReturnWndHome, except that at 0.467 s, as the open animation starts, the
            // home window's single-mode click handler also runs.
            Window<WndLoading>.Instance.Show();
            Window<WndLoading>.Instance.Anim.Play("anim_node_loading_close");
            Singleton<TimerManager>.Instance.AddTimer(0.217f, false, 0, delegate (object[] param)
            {
                Singleton<LevelManager>.Instance.destroy();
                Window<WndSettlement>.Instance.Hide();
                Window<WndHud>.Instance.Hide();
                Window<WndHome>.Instance.Show();
            });
            Singleton<TimerManager>.Instance.AddTimer(0.467f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Anim.Play("anim_node_loading_open");
                Window<WndHome>.Instance.onClickSingle();
            });
            Singleton<TimerManager>.Instance.AddTimer(1.267f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Hide();
                ReturnHomeOpenTask();
            });
        }

        /// <summary>
        /// 通关继续冒险
        /// </summary>
        public static void ContinueLoaclMode(string levelId)
        {
            // The old level is destroyed before the new one starts inside the same callback, so
            // the two never coexist; the HUD is left as it was.
            Window<WndLoading>.Instance.Show();
            Window<WndLoading>.Instance.Anim.Play("anim_node_loading_close");
            Singleton<TimerManager>.Instance.AddTimer(0.217f, false, 0, delegate (object[] param)
            {
                Singleton<LevelManager>.Instance.destroy();
                Window<WndSettlement>.Instance.Hide();
                Singleton<LevelManager>.Instance.start(levelId,Global.IsAuto);
            });
            Singleton<TimerManager>.Instance.AddTimer(0.467f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Anim.Play("anim_node_loading_open");
            });
            Singleton<TimerManager>.Instance.AddTimer(1.267f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Hide();
            });
        }

        /// <summary>
        /// 打开退化皮肤
        /// </summary>
        public static void StartOpenSkin()
        {
            // A shorter timeline than the level transitions: the skin window appears at 0.217 s,
            // the open animation plays at 0.267 s and the loading window hides at 1.067 s.
            Window<WndLoading>.Instance.Show();
            Window<WndLoading>.Instance.Anim.Play("anim_node_loading_close");
            Singleton<TimerManager>.Instance.AddTimer(0.217f, false, 0, delegate (object[] param)
            {
                Window<WndSkin>.Instance.Show();
            });
            Singleton<TimerManager>.Instance.AddTimer(0.267f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Anim.Play("anim_node_loading_open");
            });
            Singleton<TimerManager>.Instance.AddTimer(1.067f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Hide();
            });
        }
        /// <summary>
        /// 关闭退化皮肤
        /// </summary>
        public static void CloseOpenSkin()
        {
            // Mirror of StartOpenSkin with the same delays, hiding the skin window instead.
            Window<WndLoading>.Instance.Show();
            Window<WndLoading>.Instance.Anim.Play("anim_node_loading_close");
            Singleton<TimerManager>.Instance.AddTimer(0.217f, false, 0, delegate (object[] param)
            {
                Window<WndSkin>.Instance.Hide();
            });
            Singleton<TimerManager>.Instance.AddTimer(0.267f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Anim.Play("anim_node_loading_open");
            });
            Singleton<TimerManager>.Instance.AddTimer(1.067f, false, 0, delegate (object[] param)
            {
                Window<WndLoading>.Instance.Hide();
            });
        }

        /// <summary>
        /// Compares squared distance with the squared radius sum, so no square root is needed; the
        /// strict less-than means circles that only touch do not count. Example: centres (0,0) and
        /// (3,4) with radii 2 and 3 give 25 &lt; 25, false.
        /// </summary>
        public static bool Circle(CircleArea circleArea, CircleArea target)
        {
            return (circleArea.o - target.o).sqrMagnitude < (circleArea.r + target.r) * (circleArea.r + target.r);
        }

        /// <summary>
        /// 游戏开始打开任务
        /// </summary>
        public static void GameStartOpenTask()
        {
            // Shows the task window if at least one task has m_is_action false, stopping at the
            // first; an empty list shows nothing.
            bool success = false;
            for (int i = 0;i< Singleton<PlayerDataManager>.Instance.att_taskData_list.Count; i++)
            {
                TaskData taskData = Singleton<PlayerDataManager>.Instance.att_taskData_list[i];
                if (taskData.m_is_action == false)
                {
                    success = true;
                    break;
                }
            }
            if (success)
            {
                Window<WndTask>.Instance.Show();
            }
        }

        /// <summary>
        /// 返回主页打开任务
        /// </summary>
        public static void ReturnHomeOpenTask()
        {
            // Stricter than GameStartOpenTask: an unactioned task only counts once its m_num has
            // reached att_num in the task config looked up by m_id.
            bool success = false;
            for (int i = 0; i < Singleton<PlayerDataManager>.Instance.att_taskData_list.Count; i++)
            {
                TaskData taskData = Singleton<PlayerDataManager>.Instance.att_taskData_list[i];
                if (taskData.m_is_action == false)
                {
                    TaskPro taskPro = Singleton<PropertyManager>.Instance.att_taskPros[taskData.m_id];
                    if (taskData.m_num >= taskPro.att_num)
                    {
                        success = true;
                        break;
                    }
                }
            }
            if (success)
            {
                Window<WndTask>.Instance.Show();
            }
        }

        /// <summary>
        /// A null string is written as an empty string, which GetJsonString reads back as null.
        /// </summary>
        public static void WriterJsonValue(ref LitJson.JsonWriter writer, string propertyname, string value)
        {
            writer.WritePropertyName(propertyname);
            writer.Write(value == null ? string.Empty : value);
        }

        public static void WriterJsonValue(ref LitJson.JsonWriter writer, string propertyname, bool value)
        {
            writer.WritePropertyName(propertyname);
            writer.Write(value);
        }

        public static void WriterJsonValue(ref LitJson.JsonWriter writer, string propertyname, decimal value)
        {
            writer.WritePropertyName(propertyname);
            writer.Write(value);
        }

        public static void WriterJsonValue(ref LitJson.JsonWriter writer, string propertyname, double value)
        {
            writer.WritePropertyName(propertyname);
            writer.Write(value);
        }

        public static void WriterJsonValue(ref LitJson.JsonWriter writer, string propertyname, int value)
        {
            writer.WritePropertyName(propertyname);
            writer.Write(value);
        }

        public static void WriterJsonValue(ref LitJson.JsonWriter writer, string propertyname, long value)
        {
            writer.WritePropertyName(propertyname);
            writer.Write(value);
        }

        public static void WriterJsonValue(ref LitJson.JsonWriter writer, string propertyname, ulong value)
        {
            writer.WritePropertyName(propertyname);
            writer.Write(value);
        }

        /// <summary>
        /// Written shape is name: [ { "x", "y", "z" } ], the one-element array that
        /// GetVector3ByJson unwraps through jd[0].
        /// </summary>
        public static void WriterJsonValue(ref LitJson.JsonWriter writer, string propertyname, Vector3 value)
        {
            writer.WritePropertyName(propertyname);
            writer.WriteArrayStart();
            {
                writer.WriteObjectStart();
                {
                    // value.x is a float, so this call binds to the double overload.
                    WriterJsonValue(ref writer, "x", value.x);
                    WriterJsonValue(ref writer, "y", value.y);
                    WriterJsonValue(ref writer, "z", value.z);
                }
                writer.WriteObjectEnd();
            }
            writer.WriteArrayEnd();

        }

        public static void WriterJsonValue(ref LitJson.JsonWriter writer, string propertyname, Color value)
        {
            writer.WritePropertyName(propertyname);
            writer.WriteArrayStart();
            {
                writer.WriteObjectStart();
                {
                    // Channels are stored on the 0-255 scale that GetColorByJson reads.
                    WriterJsonValue(ref writer, "r", value.r * 255.0f);
                    WriterJsonValue(ref writer, "g", value.g * 255.0f);
                    WriterJsonValue(ref writer, "b", value.b * 255.0f);
                    WriterJsonValue(ref writer, "a", value.a * 255.0f);
                }
                writer.WriteObjectEnd();
            }
            writer.WriteArrayEnd();
        }

        /// <summary>
        /// Elements go into one object inside a one-element array under keys "0", "1", ..., and
        /// GetListStringByJson reads them back by position from jd[0].
        /// </summary>
        public static void WriterJsonValue(ref LitJson.JsonWriter writer, string propertyname, List<string> value)
        {
            writer.WritePropertyName(propertyname);
            writer.WriteArrayStart();
            {
                writer.WriteObjectStart();
                {
                    for (int i = 0; i < value.Count; ++i)
                    {
                        WriterJsonValue(ref writer, i.ToString(), value[i]);
                    }
                }
                writer.WriteObjectEnd();
            }
            writer.WriteArrayEnd();
        }

        /// <summary>
        /// Each element is nested as its own one-element array holding an x/y/z object, the shape
        /// GetVector3ByJson expects for every entry that GetListVector3ByJson reads.
        /// </summary>
        public static void WriterJsonValue(ref LitJson.JsonWriter writer, string propertyname, List<Vector3> value)
        {
            writer.WritePropertyName(propertyname);
            writer.WriteArrayStart();
            {
                writer.WriteObjectStart();
                {
                    for (int i = 0; i < value.Count; ++i)
                    {
                        writer.WritePropertyName(i.ToString());
                        writer.WriteArrayStart();
                        {
                            writer.WriteObjectStart();
                            {
                                WriterJsonValue(ref writer, "x", value[i].x);
                                WriterJsonValue(ref writer, "y", value[i].y);
                                WriterJsonValue(ref writer, "z", value[i].z);
                            }
                            writer.WriteObjectEnd();
                        }
                        writer.WriteArrayEnd();
                    }
                }
                writer.WriteObjectEnd();
            }
            writer.WriteArrayEnd();
        }

        public static Vector3 GetVector3ByJson(LitJson.JsonData jd)
        {
            Vector3 v = Vector3.zero;
            // Convert.ToSingle on a string parses with the current culture, so the decimal
            // separator written out must match it when read back.
            v.x = Convert.ToSingle(GetJsonString(jd[0]["x"]));
            v.y = Convert.ToSingle(GetJsonString(jd[0]["y"]));
            v.z = Convert.ToSingle(GetJsonString(jd[0]["z"]));
            return v;
        }

        public static Color GetColorByJson(LitJson.JsonData jd)
        {
            // Dividing by 255 undoes the writer's scaling; a stored 127.5 becomes 0.5.
            float r = Helper.GetFloatByJson(jd[0]["r"]) / 255.0f;
            float g = Helper.GetFloatByJson(jd[0]["g"]) / 255.0f;
            float b = Helper.GetFloatByJson(jd[0]["b"]) / 255.0f;
            float a = Helper.GetFloatByJson(jd[0]["a"]) / 255.0f;

            return new Color(r, g, b, a);
        }

        public static string GetStringByJson(LitJson.JsonData jd)
        {
            return GetJsonString(jd);
        }

        public static int GetIntByJson(LitJson.JsonData jd)
        {
            return Convert.ToInt32(GetJsonString(jd));
        }

        public static bool GetBooleanByJson(LitJson.JsonData jd)
        {
            return Convert.ToBoolean(GetJsonString(jd));
        }

        public static float GetFloatByJson(LitJson.JsonData jd)
        {
            return Convert.ToSingle(GetJsonString(jd));
        }

        /// <summary>
        /// Missing data and data with an empty string form both become null; Convert.ToInt32,
        /// ToSingle and ToBoolean turn a null string into 0, 0 and false, so the typed getters read
        /// such values as defaults.
        /// </summary>
        public static string GetJsonString(LitJson.JsonData jd)
        {
            if (jd == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(jd.ToString()))
            {
                return null;
            }
            return jd.ToString();
        }

        public static List<string> GetListStringByJson(LitJson.JsonData jd)
        {
            List <string>list = new List<string>();
            // jd must be the one-element array wrapper, and jd[0].Count is the number of stored
            // entries.
            for (int i = 0; i < jd[0].Count; ++i)
            {
                list.Add(Helper.GetStringByJson(jd[0][i]));
            }
            return list;
        }

        public static List<int> GetListIntByJson(LitJson.JsonData jd)
        {
            List<int> list = new List<int>();
            for (int i = 0; i < jd[0].Count; ++i)
            {
                list.Add(Helper.GetIntByJson(jd[0][i]));
            }
            return list;
        }

        public static List<float> GetListFloatByJson(LitJson.JsonData jd)
        {
            List<float> list = new List<float>();
            for (int i = 0; i < jd[0].Count; ++i)
            {
                list.Add(Helper.GetFloatByJson(jd[0][i]));
            }
            return list;
        }

        public static List<Vector3> GetListVector3ByJson(LitJson.JsonData jd)
        {
            List<Vector3> list = new List<Vector3>();
            for (int i = 0; i < jd[0].Count; ++i)
            {
                list.Add(Helper.GetVector3ByJson(jd[0][i]));
            }
            return list;
        }
    }
}
