/*
 * Reuses instances of one prefab per path. ObjectPoolManager hands out one pool per path. Spawn
 * takes a free instance or makes a new one, Unspawn hides an instance and returns it to the free
 * list, and Destroy removes every instance the pool ever made.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 对象池：同一预设的实例，用完隐藏留待下次取用
    /// </summary>
    public sealed class ObjectPool
    {
        private string m_name;
        private GameObject m_prefab;
        private List<GameObject> m_free = new List<GameObject>();
        private List<GameObject> m_all = new List<GameObject>();

        public ObjectPool(string name, int count)
        {
            m_name = name;
            m_prefab = Singleton<ResourceManager>.Instance.LoadGameObject(name) as GameObject;
            for (int i = 0; i < count; ++i)
            {
                GameObject go = create();
                go.SetActive(false);
                m_free.Add(go);
            }
        }

        private GameObject create()
        {
            GameObject go = GameObject.Instantiate(m_prefab);
            // Naming each instance by its path drops the "(Clone)" suffix that Instantiate adds.
            go.name = m_name;
            // 池中对象跨场景保留
            GameObject.DontDestroyOnLoad(go);
            // m_all records every instance, whether handed out or free, so that Destroy can reach
            // them all.
            m_all.Add(go);
            return go;
        }

        public GameObject Spawn(bool active)
        {
            GameObject go = null;
            // 被别处销毁的对象按 Unity 规则等于 null，丢弃
            while (m_free.Count > 0 && go == null)
            {
                // Free instances are taken from the end, so the most recently returned one is
                // reused first.
                go = m_free[m_free.Count - 1];
                m_free.RemoveAt(m_free.Count - 1);
            }
            if (go == null)
            {
                go = create();
            }
            go.SetActive(active);
            return go;
        }

        public void Unspawn(GameObject go)
        {
            // The Contains check keeps a double Unspawn from listing the same object twice.
            if (go == null || m_free.Contains(go))
            {
                return;
            }
            go.SetActive(false);
            m_free.Add(go);
        }

        public void Destroy()
        {
            foreach (GameObject go in m_all)
            {
                if (go != null)
                {
                    GameObject.Destroy(go);
                }
            }
            m_all.Clear();
            m_free.Clear();
        }
    }

    /// <summary>
    /// 类名：对象池管理器，按预设路径取池
    /// </summary>
    public sealed class ObjectPoolManager : Singleton<ObjectPoolManager>
    {
        private Dictionary<string, ObjectPool> m_pools = new Dictionary<string, ObjectPool>();

        /// <summary>
        /// count applies only when the pool is first made: GetPool("Fx", 5) followed by
        /// GetPool("Fx", 10) returns the same pool with 5 instances preloaded.
        /// </summary>
        public ObjectPool GetPool(string name, int count = 0)
        {
            ObjectPool pool = null;
            if (!m_pools.TryGetValue(name, out pool))
            {
                pool = new ObjectPool(name, count);
                m_pools.Add(name, pool);
            }
            return pool;
        }

        public void Destroy()
        {
            foreach (KeyValuePair<string, ObjectPool> kp in m_pools)
            {
                kp.Value.Destroy();
            }
            m_pools.Clear();
        }
    }
}
