/*
 * Loads game data tables from JSON text assets at startup and keeps them in memory. Blocks and
 * tasks are stored as lists, while levels, skins and texts are stored in dictionaries keyed by
 * att_id. Each table goes through the generic Load, which reads the asset's "Property" array,
 * builds one object per entry through IProperty.Deserialize and passes it to a per-table handler.
 * Lookups for levels and skins log an error and return null when an id is unknown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace JALMEDEX
{
    /// <summary>
    /// 类名：游戏编辑器数据管理器
    /// 职责：将读取的游戏数据用字典容器高速缓存起来
    /// </summary>
    public sealed class PropertyManager : Singleton<PropertyManager>
    {
        /// <summary>
        /// Kept in file order; no key lookup is provided for blocks.
        /// </summary>
        private List<BlockPro> m_blockPros = new List<BlockPro>();      // 水泥块属性
        public List<BlockPro> att_blockPros{
            get { return m_blockPros; }
        }

        /// <summary>
        /// Keyed by att_id; Dictionary.Add throws if two level entries share an id.
        /// </summary>
        private Dictionary<string, LevelPro> m_levelPros = new Dictionary<string, LevelPro>(); // 关卡属性
        public Dictionary<string, LevelPro> att_levelPros{
            get { return m_levelPros; }
        }

        private Dictionary<string, SkinPro> m_skinPros = new Dictionary<string, SkinPro>(); // 皮肤属性
        public Dictionary<string, SkinPro> att_skinPros{
            get { return m_skinPros; }
        }

        private List<TaskPro> m_taskPros = new List<TaskPro>();       // 任务属性
        public List<TaskPro> att_taskPros{
            get { return m_taskPros; }
        }

        private Dictionary<string, TextPro> m_textPros = new Dictionary<string, TextPro>(); // 文字属性
        public Dictionary<string, TextPro> att_textPros{
            get { return m_textPros; }
        }

        /// <summary>
        /// The dictionary handlers use Add, so a second Init call would throw on repeated ids while
        /// the lists would simply receive duplicate entries.
        /// </summary>
        public void Init()
        {
            Load<BlockPro>("GameData/DATA_BLOCK",(BlockPro pro) => 
            {
                m_blockPros.Add(pro);
            });

            Load<LevelPro>("GameData/DATA_LEVEL",(LevelPro pro) => 
            {
                m_levelPros.Add(pro.att_id, pro);
            });

            Load<SkinPro>("GameData/DATA_SKIN",(SkinPro pro) => 
            {
                m_skinPros.Add(pro.att_id, pro);
            });

            Load<TaskPro>("GameData/DATA_TASK",(TaskPro pro) => 
            {
                m_taskPros.Add(pro);
            });

            Load<TextPro>("GameData/DATA_TEXT",(TextPro pro) => 
            {
                m_textPros.Add(pro.att_id, pro);
            });
        }

        public void Destroy()
        {

        }

        // 加载游戏编辑日志
        public void Load<T>(string name, Action<T> handler) where T : IProperty, new()
        {
            // The asset comes from ResourceManager and is unloaded again once every entry has been
            // handed to the handler.
            UnityEngine.TextAsset tAsset = Singleton<ResourceManager>.Instance.LoadObject(
                name, 
                typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;

            // 检测resources是否存在
            if(tAsset == null)
            {
                StringBuilder strBui = new StringBuilder();
                strBui.AppendFormat("the {0} of resource is not exist!!!",name);
                Singleton<LogManager>.Instance.Log(strBui.ToString(), 
                    LogManager.ELogType.ELT_Warning);
                return ;
            }

            JsonData file = JsonMapper.ToObject(tAsset.ToString().Trim());
            // The JSON root must contain a "Property" array; each element becomes one T.
            JsonData item = file["Property"];

            for(int i = 0; i < item.Count; ++i)
            {
                // The new() constraint lets Load build each entry before Deserialize fills it in.
                T pro =  new T();
                pro.Deserialize(item[i]);
                handler(pro);
            }

            Singleton<ResourceManager>.Instance.UnloadAsset(tAsset);
        }

        // 检索对应下标的属性
        public LevelPro getLevelPro(string id)
        {
            // TryGetValue avoids an exception on an unknown id; Dictionary itself still throws if
            // id is null.
            LevelPro lPro = null;
            if(m_levelPros.TryGetValue(id,out lPro))
            {
                return lPro;
            }

            StringBuilder strBui = new StringBuilder();
            strBui.AppendFormat("the \"{0}\" of level data is not exist!!!", id);
            Singleton<LogManager>.Instance.Log(strBui.ToString(), 
                LogManager.ELogType.ELT_Error);
            return null;
        }

        // 检索对应下标的属性
        public SkinPro getSkinPro(string id)
        {
            // Same lookup as for levels: an unknown id logs an error and returns null.
            SkinPro sPro = null;
            if(m_skinPros.TryGetValue(id,out sPro))
            {
                return sPro;
            }

            StringBuilder strBui = new StringBuilder();
            strBui.AppendFormat("the \"{0}\" of skin data is not exist!!!", id);
            Singleton<LogManager>.Instance.Log(strBui.ToString(), 
                LogManager.ELogType.ELT_Error);
            return null;
        }

    }
}
