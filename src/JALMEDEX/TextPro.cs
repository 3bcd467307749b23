/*
 * Reads one text entry with an id and two language strings from JSON. The keys are the upper-case
 * ID, EN and CN, unlike the Id key used by the other records. Serialize writes an empty object.
 */
using UnityEngine;
using LitJson;
namespace JALMEDEX
{
    public sealed class TextPro : IProperty
    {
        private string m_id;
        private string m_en;
        private string m_cn;
        public string att_id{ get{ return m_id; } }
        public string att_en{ get{ return m_en; } }
        public string att_cn{ get{ return m_cn; } }
        public string DebugName
        {
            get
            {
                return string.Empty;
            }
        }

        public void Deserialize(JsonData jd) 
        {
            m_id = Helper.GetStringByJson(jd["ID"]);
            m_en = Helper.GetStringByJson(jd["EN"]);
            m_cn = Helper.GetStringByJson(jd["CN"]);
        }

        public JsonWriter Serialize(JsonWriter writer)
        {
            writer.WriteObjectStart();
            writer.WriteObjectEnd();
            return writer;
        }
    }
}
