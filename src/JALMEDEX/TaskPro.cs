/*
 * TaskPro reads one task record from LitJson data into read-only properties. TaskData is a plain
 * holder of an id, a count and a flag. Serialize writes an empty JSON object.
 */
using UnityEngine;
using LitJson;
using System;
namespace JALMEDEX
{
    public class TaskData
    {
        public int m_id;
        public int m_num;
        public bool m_is_action;
    }

    public sealed class TaskPro : IProperty
    {
        private int m_id;
        private string m_describe;
        private TaskType m_type;
        private bool m_isaddup;
        private int m_num;
        private int m_coin;
        private int m_unlocklevel;
        public int att_id{ get{ return m_id; } }
        public string att_describe{ get{ return m_describe; } }
        public TaskType att_type{ get{ return m_type; } }
        public bool att_isaddup{ get{ return m_isaddup; } }
        public int att_num{ get{ return m_num; } }
        public int att_coin{ get{ return m_coin; } }
        public int att_unlocklevel{ get{ return m_unlocklevel; } }
        public string DebugName
        {
            get
            {
                return string.Empty;
            }
        }

        public void Deserialize(JsonData jd) 
        {
            m_id = Helper.GetIntByJson(jd["Id"]);
            m_describe = Helper.GetStringByJson(jd["Describe"]);
            m_num = Helper.GetIntByJson(jd["Number"]);
            m_coin = Helper.GetIntByJson(jd["Coin"]);
            // The cast does not check the range, so a Type number with no matching TaskType member
            // is kept as that raw value.
            m_type = (TaskType)Helper.GetIntByJson(jd["Type"]);
            // IsAddUp is read as an int: 0 gives false, and any other value, such as 2 or -1,
            // gives true.
            m_isaddup = Convert.ToBoolean(Helper.GetIntByJson(jd["IsAddUp"]));
            m_unlocklevel = Helper.GetIntByJson(jd["UnlockLevel"]);
        }

        public JsonWriter Serialize(JsonWriter writer)
        {
            writer.WriteObjectStart();
            writer.WriteObjectEnd();
            return writer;
        }
    }
}
