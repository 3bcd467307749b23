/*
 * Builds one level record from LitJson data into read-only properties. Deserialize turns the
 * comma-separated block ids in Grid into rows of SMap cells by looking each id up in
 * PropertyManager's block properties, so those must be loaded first. It then splits BirthPlaces
 * and FinalPlaces into '#'-separated records and reads the remaining scalar fields. The list
 * fields are appended to rather than cleared, so calling Deserialize twice on one instance doubles
 * the grids, birth places and final places, while SaveHeight is replaced.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;
namespace JALMEDEX
{
    public sealed class LevelPro : IProperty
    {
        private string m_id;
        private int m_index;
        private string m_name;
        private string m_describe;
        private string m_grid_str;
        private Color m_bg_color;
        private List<SBirthPlace> m_sbirthPlaces = new List<SBirthPlace>();
        private List<List<SMap>> m_grids = new List<List<SMap>>();
        private int m_bgBottomId;
        private Vector3 m_bgBottomPos;
        private int m_bgTopId;
        private Vector3 m_bgTopPos;
        private List<SFinalPlace> m_sFinalPlaces = new List<SFinalPlace>();
        private float m_roleOffsetY;
        private float m_tackOffHeight;
        private float m_tackOffPower;
        private string m_decorateLevel;
        private List<float> m_saveHeight = new List<float>();
        public string att_id{ get{ return m_id; } }
        public int att_index{ get{ return m_index; } }
        public string att_name{ get{ return m_name; } }
        public string att_describe{ get{ return m_describe; } }
        public List<SBirthPlace> att_sbirthPlaces{ get{ return m_sbirthPlaces; } }
        public List<List<SMap>> att_grids{ get{ return m_grids; } }
        public Color att_bg_color{ get{ return m_bg_color; } }
        public int att_bgBottomId{ get{ return m_bgBottomId; } }
        public Vector3 att_bgBottomPos{ get{ return m_bgBottomPos; } }
        public int att_bgTopId{ get{ return m_bgTopId; } }
        public Vector3 att_bgTopPos{ get{ return m_bgTopPos; } }
        public List<SFinalPlace> att_sFinalPlaces{ get{ return m_sFinalPlaces; } }
        public float att_roleOffsetY{ get{ return m_roleOffsetY; } }
        public float att_tackOffHeight{ get{ return m_tackOffHeight; } }
        public float att_tackOffPower{ get{ return m_tackOffPower; } }
        public string att_decorateLevel{ get{ return m_decorateLevel; } }
        public List<float> att_saveHeight{ get { return m_saveHeight; } }
        /// <summary>
        /// Always empty for this type.
        /// </summary>
        public string DebugName
        {
            get
            {
                return string.Empty;
            }
        }

        public void Deserialize(JsonData jd) 
        {
            m_id = Helper.GetStringByJson(jd["Id"]);
            m_index = Helper.GetIntByJson(jd["Index"]);
            m_name = Helper.GetStringByJson(jd["Name"]);
            m_describe = Helper.GetStringByJson(jd["Describe"]);
            // Reset because the loop below builds the string with +=.
            m_grid_str = string.Empty;
            string grid = Helper.GetStringByJson(jd["Grid"]);
            string[] grids = grid.Split(',');
            for (int i = 0; i < grids.Length; i++)
            {
                // An empty or non-numeric piece makes Convert.ToInt32 throw a FormatException, so
                // an empty Grid string fails here.
                int id = Convert.ToInt32(grids[i]);
                // Each id is replaced by that block's att_block text. For example, Grid "3,7" with
                // block 3 = "a#b" and block 7 = "c" gives "a#b,c".
                m_grid_str += Singleton<PropertyManager>.Instance.att_blockPros[id].att_block;
                if (i < grids.Length - 1)
                {
                    m_grid_str += ",";
                }
            }
            // Splitting the joined text again makes each comma-separated piece a row and each '#'
            // part a cell, so the example becomes [[a,b],[c]]. A comma inside a block's text
            // therefore starts an extra row.
            string[] maps = m_grid_str.Split(',');
            for (int i = 0; i < maps.Length; i++)
            {
                List<SMap> sMaps = new List<SMap>();
                string[] maps_single = maps[i].Split('#');
                for (int j = 0; j < maps_single.Length; j++)
                {
                    SMap sMap = new SMap();
                    sMap.m_name = maps_single[j];
                    // Name and alias start out equal.
                    sMap.m_alias = maps_single[j];
                    sMaps.Add(sMap);
                }
                m_grids.Add(sMaps);
            }
            string birth = Helper.GetStringByJson(jd["BirthPlaces"]);
            string[] births = birth.Split(',');
            for (int i = 0; i < births.Length; i++)
            {
                // Each record needs at least three '#' fields (map name, count, position). Fewer
                // fields throw IndexOutOfRangeException, and extra fields are ignored.
                string[] birth_single = births[i].Split('#');
                SBirthPlace sBirthPlace = new SBirthPlace();
                sBirthPlace.m_map_name = birth_single[0];
                sBirthPlace.m_num = Convert.ToInt32(birth_single[1]);
                sBirthPlace.m_position = Convert.ToInt32(birth_single[2]);
                m_sbirthPlaces.Add(sBirthPlace);
            }

            m_bg_color = Helper.GetColorByJson(jd["BgColor"]);
            m_bgBottomId = Helper.GetIntByJson(jd["BgBottomId"]);
            m_bgBottomPos = Helper.GetVector3ByJson(jd["BgBottom"]);
            m_bgTopId = Helper.GetIntByJson(jd["BgTopId"]);
            m_bgTopPos = Helper.GetVector3ByJson(jd["BgTop"]);
            string final = Helper.GetStringByJson(jd["FinalPlaces"]);
            // Final places need two '#' fields: map name and number.
            string[] finals = final.Split(',');
            for (int i = 0; i < finals.Length; i++)
            {
                string[] final_single = finals[i].Split('#');
                SFinalPlace sFinalPlace = new SFinalPlace();
                sFinalPlace.m_map_name = final_single[0];
                // Any '#' fields beyond the second are ignored.
                sFinalPlace.m_num = Convert.ToInt32(final_single[1]);
                m_sFinalPlaces.Add(sFinalPlace);
            }
            m_roleOffsetY = Helper.GetFloatByJson(jd["RoleOffsetY"]);
            m_tackOffHeight = Helper.GetFloatByJson(jd["TackOffHeight"]);
            m_tackOffPower = Helper.GetFloatByJson(jd["TackOffPower"]);
            m_decorateLevel = Helper.GetStringByJson(jd["Decorate"]);

            //read save height
            m_saveHeight = Helper.GetListFloatByJson(jd["SaveHeight"]);
        }

        /// <summary>
        /// Writes an empty object, so nothing read here is written back.
        /// </summary>
        public JsonWriter Serialize(JsonWriter writer)
        {
            writer.WriteObjectStart();
            writer.WriteObjectEnd();
            return writer;
        }
    }
}
