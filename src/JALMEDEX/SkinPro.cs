/*
 * SkinPro reads one skin record's Id, Icon, UnlockType and Number into read-only properties;
 * UnlockType feeds att_type and Number feeds att_num. SkinProData is a separate plain holder of an
 * id and an int unlock value. Serialize writes an empty object, so nothing round-trips.
 */
using UnityEngine;
using LitJson;

namespace JALMEDEX
{
    public class SkinProData
    {
        public string m_id;
        public int m_unlock;
    }

    public sealed class SkinPro : IProperty
    {
        private string m_id;
        private int m_icon;
        private int m_type;
        private int m_num;
        public string att_id{ get{ return m_id; } }
        public int att_icon{ get{ return m_icon; } }
        public int att_type{ get{ return m_type; } }
        public int att_num{ get{ return m_num; } }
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
            m_icon = Helper.GetIntByJson(jd["Icon"]);
            m_type = Helper.GetIntByJson(jd["UnlockType"]);
            m_num = Helper.GetIntByJson(jd["Number"]);
        }

        public JsonWriter Serialize(JsonWriter writer)
        {
            writer.WriteObjectStart();
            writer.WriteObjectEnd();
            return writer;
        }
    }
}
