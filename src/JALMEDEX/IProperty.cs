using LitJson;

namespace JALMEDEX
{
    /// <summary>
    /// 数据表中的一行：从 JSON 读入，也能写回
    /// </summary>
    public interface IProperty
    {
        string DebugName { get; }
        void Deserialize(JsonData jd);
        JsonWriter Serialize(JsonWriter writer);
    }

    /// <summary>
    /// 编辑器属性的值类型
    /// </summary>
    public enum EnumPropertyType
    {
        e_int,
        e_float,
        e_string,
        e_bool,
    }
}
