/*
 * Loads assets from Resources and caches prefabs by path, while LoadObject goes straight to
 * Resources without the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 类名：资源管理器
    /// 职责：从 Resources 读取资源，预设按路径缓存
    /// </summary>
    public sealed class ResourceManager : Singleton<ResourceManager>
    {
        private Dictionary<string, UnityEngine.Object> m_cache = new Dictionary<string, UnityEngine.Object>();

        // 资源都在包内，系统立即就绪
        public void PrepareSystem(Action callback)
        {
            // The callback runs at once, before PrepareSystem returns.
            if (callback != null)
            {
                callback();
            }
        }

        public UnityEngine.Object LoadObject(string path, Type type)
        {
            return Resources.Load(path, type);
        }

        public UnityEngine.Object LoadGameObject(string path)
        {
            UnityEngine.Object obj = null;
            // A cached entry that Unity now reports as null, such as an unloaded asset, is loaded
            // again.
            if (!m_cache.TryGetValue(path, out obj) || obj == null)
            {
                obj = Resources.Load(path, typeof(GameObject));
                if (obj == null)
                {
                    Singleton<LogManager>.Instance.Log("the " + path + " of resource is not exist!!!", LogManager.ELogType.ELT_Error);
                    // A missing path is logged and not cached, so every later request for it loads
                    // again and logs again.
                    return null;
                }
                m_cache[path] = obj;
            }
            return obj;
        }

        public void UnloadAsset(UnityEngine.Object asset)
        {
            Resources.UnloadAsset(asset);
        }

        public void UnLoad()
        {
            // Only the lookup table is cleared; the assets themselves stay loaded.
            m_cache.Clear();
        }
    }
}
