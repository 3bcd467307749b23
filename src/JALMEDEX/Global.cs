/*
 * Shared static game state and tuning values for JALMEDEX. Five per-run counters are cleared
 * together by InitTaskSingleDatas. The rest are flags, timings, offsets, hand node names and level
 * decoration names that any code can read or overwrite. Static initializers run in declaration
 * order, so Width and Height are computed once from ArmSpan's initial value and do not follow
 * later changes to ArmSpan.
 */
using UnityEngine;
namespace JALMEDEX
{
    public static class Global
    {
        public static float heightNum = 0;
        public static int coinNum = 0;
        public static int scoreNum = 0;
        public static int comboNum = 0;
        public static int perfectNum = 0;

        /// <summary>
        /// Call before a run starts. Besides the counters it clears only IsComplexAnim, so IsFight,
        /// IsPause, PauseGame, TeachStep and the other flags keep their values.
        /// </summary>
        public static void InitTaskSingleDatas()
        {
            heightNum = 0;
            coinNum = 0;
            scoreNum = 0;
            comboNum = 0;
            perfectNum = 0; 
            Global.IsComplexAnim = false;
        }

        public static bool IsFight = false;
        public static float GameScale = 1.0f;
        public static float AnimScale = 1.0f;
        public static bool IsLoadScene = false;
        public static float LoadingTime = 1.25f;
        public static bool IsPause = false;

        public static float ArmSpan = 3.901f;
        public static float InitHeight = 1.71f;
        /// <summary>
        /// 3.901 × 5 = 19.505; ArmSpan is declared above, so it is already set when this runs.
        /// </summary>
        public static float Width = ArmSpan * 5f;
        public static float Height = ArmSpan * 5f;

        public static float RoleOffsetX1 = 1.98f;
        public static float RoleOffsetX2 = 1.84f;
        public static float CameraOffsetY = 6.28f;
        public static float CameraSpeed = 20f;
        public static float RotateSpeed = 120f;
        public static float FallingTime = 0.3f;
        public static float FallSpeed = 0.0f;

        public static Vector2 LeftFixedLeftHand = new Vector2(1.156652f, -0.588504f);
        public static Vector2 LeftFixedRightHand = new Vector2(-1.001739f, -0.572668f);
        public static Vector2 RightFixedLeftHand = new Vector2(1.052791f, -0.312408f);
        public static Vector2 RightFixedRightHand = new Vector2(-1.055816f, -0.637542f);

        public static string LeftHandNode = "shou_L";
        public static string RightHandNode = "shou_R";

        public static float RoleTackOffTime = 0.33325f;
        public static float RoleTackOffingTime = 0.99975f;
        public static float RoleIdleToRoTime = 0.433f;
        public static float RoleFixedTime = 0.2f;
        public static float RoleFixedToRotateTime = 0.3f;
        public static float RoleFixedToIdle = 0.6f;
        public static bool IsDrawDebug = true;

        public static float LimitedTime = 3f;
        public static string DefaultSkin = "yuanshiren";

        public static bool IsAuto = false;

        /// <summary>
        /// Nine names, so the valid indices are 0 to 8.
        /// </summary>
        public static string[] DecorateStr =
        {
            "DecorateLevel_001",
            "DecorateLevel_002",
            "DecorateLevel_003",
            "DecorateLevel_004",
            "DecorateLevel_005",
            "DecorateLevel_006",
            "DecorateLevel_007",
            "DecorateLevel_008",
            "DecorateLevel_009"
        };
        public static float ComboTime = 2.5f;

        //LevelArchivesOffsetX
        public static float LevelArchivesPosOffsetX = 1.978f;
        public static float LevelArchivesPosOffsetY = 1.285f;
        public static float DeathAnimCriticalH = 30f;
        public static bool IsComplexAnim = false;
        public static bool PauseGame = false;
        public static int TeachStep = 1;
    }
}
