/*
 * Holds a map's stones, which Level and LevelManager index with 1-based stone numbers minus one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 一张地图：m_stone 按子节点顺序列出它的石头
    /// </summary>
    public class Map : MonoBehaviour
    {
        public List<Stone> m_stone = new List<Stone>();
    }
}
