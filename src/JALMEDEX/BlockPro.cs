/*
 * Holds one block string as a table row. Deserialize reads it from the JSON "Block" key and
 * Serialize writes an object with that same key, so a written row reads back as the same string.
 */
using LitJson;

namespace JALMEDEX
{
    /// <summary>
    /// 水泥块：一个地图串，行内地图名用 '#' 连接，行之间用 ',' 连接
    /// </summary>
    public sealed class BlockPro : IProperty
    {
        private string m_block;
        public string att_block{ get{ return m_block; } }
        public string DebugName
        {
            get
            {
                return string.Empty;
            }
        }

        public void Deserialize(JsonData jd)
        {
            m_block = Helper.GetStringByJson(jd["Block"]);
        }

        public JsonWriter Serialize(JsonWriter writer)
        {
            writer.WriteObjectStart();
            writer.WritePropertyName("Block");
            writer.Write(m_block);
            writer.WriteObjectEnd();
            return writer;
        }
    }
}
