/*
 * Describes the level layout that Level and LevelManager read: map cells by prefab and alias,
 * birth and final stones by map alias and 1-based number, and the kinds of task counters.
 */
namespace JALMEDEX
{
    /// <summary>
    /// 关卡格子里的一张地图：预设名和实例名
    /// </summary>
    public struct SMap
    {
        public string m_name;
        public string m_alias;
    }

    /// <summary>
    /// 出生点：地图名，第几块石头（从1开始），抓石头的手（1 左手）
    /// </summary>
    public struct SBirthPlace
    {
        public string m_map_name;
        public int m_num;
        public int m_position;
    }

    /// <summary>
    /// 终点：地图名，第几块石头（从1开始）
    /// </summary>
    public struct SFinalPlace
    {
        public string m_map_name;
        public int m_num;
    }

    /// <summary>
    /// 任务类型：single 取单局最好成绩，addup 多局累加
    /// </summary>
    public enum TaskType
    {
        e_addup_climb_num,
        e_single_height_num,
        e_addup_height_num,
        e_single_coin_num,
        e_addup_coin_num,
        e_single_score_num,
        e_addup_score_num,
        e_single_combo_num,
        e_single_perfect_num,
        e_addup_perfect_num,
    }
}
