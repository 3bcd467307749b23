/*
 * Plays particle effects, either spawned from an object pool or instantiated from a loaded prefab,
 * and tracks every live effect in mEffectList. UEffect is attached to each effect object; it
 * measures the lifetime from its particle systems and fires OnLifeTimeEnd once that time has
 * passed. Depending on effectPool, an effect is cleaned up either through that callback or through
 * a TimerManager timer, and the timer is kept in mTimerDic so it can be cancelled. Both paths
 * converge on unspawning pooled effects or destroying the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

namespace JALMEDEX
{
    // 自行实现特效控制脚本，以方便对象池的使用
    public sealed class UEffect : MonoBehaviour
    {
        /// <summary>
        /// Seconds since the object was last enabled; reset in OnEnable and OnDisable.
        /// </summary>
        private float mCurTime;
        private ObjectPool mPool;
        private ParticleSystem mParticleSystem;
        private Action<UEffect> onDestroyed;
        private Action<UEffect> onLifeTimeEnd;

        public float LifeTime { get; set; }
        public bool Active {
            get { return gameObject.activeSelf; }
            // Setting Active, even to false, also calls Play on the root particle system.
            set { gameObject.SetActive(value); Play(); }
        }
        public ObjectPool Pool {
            get { return mPool; }
            set { mPool = value; }
        }
        public Action<UEffect> OnDestroyed
        {
            get { return onDestroyed; }
            set { onDestroyed = value; }
        }
        public Action<UEffect> OnLifeTimeEnd
        {
            get { return onLifeTimeEnd; }
            set
            {
                // Assigning the callback recalculates LifeTime as the longest duration plus start
                // delay among all child systems. Systems with 1.0 + 0.5 and 2.0 + 0 give 2.0.
                LifeTime = 0;
                ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
                for(int i = 0; i < particles.Length; ++i)
                {
                    if (LifeTime < particles[i].main.duration +
                        particles[i].main.startDelayMultiplier)
                    {
                        LifeTime = particles[i].main.duration +
                        particles[i].main.startDelayMultiplier;
                    }
                }
                onLifeTimeEnd = value;
            }
        }

        void Awake() 
        {
            mParticleSystem = this.transform.GetComponent<ParticleSystem>();
        }

        void Update()
        {
            mCurTime += Time.deltaTime;
            // Fires on every frame once the time is reached, until the object is disabled or the
            // callback is cleared. With no callback set, nothing fires, even though LifeTime is 0.
            if(mCurTime >= LifeTime && onLifeTimeEnd != null)
            {
                onLifeTimeEnd(this);
            }
        }

        private void OnEnable()
        {
            // Clears callbacks on each enable, so a pooled effect does not keep the previous
            // user's handlers. It also means OnLifeTimeEnd must be assigned after the object is
            // activated.
            onDestroyed = null;
            onLifeTimeEnd = null;
            LifeTime = 0;
            mCurTime = 0;
        }

        private void OnDisable()
        {
            LifeTime = 0;
            mCurTime = 0;
        }

        void OnDestroy()
        {
            // Fires only when Unity actually destroys the object, not when it is unspawned to a
            // pool.
            if(onDestroyed != null)
            {
                onDestroyed(this);
            }
        }

        public void Play()
        {
            // Only the particle system on the root is started; children play according to their
            // own settings.
            if(mParticleSystem != null)
            {
                mParticleSystem.Play();
            }
        }
    }

    /// <summary>
    /// 类名：场景特效管理类
    /// 职责：负责特效的创建，和销毁
    /// </summary>
    public class UEffectManager : Singleton<UEffectManager>
    {
        /// <summary>
        /// Every effect started by the Play methods, kept until DestroyEffect, TimerDestroyEffect
        /// or Destroy removes it.
        /// </summary>
        List<UEffect> mEffectList = new List<UEffect>();
        // 延时移除的定时器：特效提前移除时一并取消
        Dictionary<UEffect, Timer> mTimerDic = new Dictionary<UEffect, Timer>();

        public void Destroy()
        {
            // Timers are cancelled first so none can fire on an effect that is being released.
            foreach (Timer timer in mTimerDic.Values)
            {
                Singleton<TimerManager>.Instance.RemoveTimer(timer);
            }
            mTimerDic.Clear();
            foreach (UEffect effect in mEffectList)
            {
                if (effect != null)
                {
                    if (effect.Pool != null)
                    {
                        effect.Pool.Unspawn(effect.gameObject);
                    }
                    else
                    {
                        GameObject.Destroy(effect.gameObject);
                    }
                }
            }
            mEffectList.Clear();
        }

        public void DestroyEffect(UEffect effect)
        {
            // A pending removal timer is cancelled, so an effect released early is not released
            // again when the timer fires.
            if (effect == null)
            {
                return;
            }
            Timer timer;
            if (mTimerDic.TryGetValue(effect, out timer))
            {
                Singleton<TimerManager>.Instance.RemoveTimer(timer);
                mTimerDic.Remove(effect);
            }
            mEffectList.Remove(effect);
            if (effect.Pool != null)
            {
                effect.Pool.Unspawn(effect.gameObject);
            }
            else
            {
                GameObject.Destroy(effect.gameObject);
            }
        }

        public void TimerDestroyEffect(params object[] param)
        {
            // The effect arrives as the extra argument given to AddTimer. Only the dictionary
            // entry is dropped, since the timer itself is the one firing.
            UEffect effect = (UEffect)param[0];
            mTimerDic.Remove(effect);
            mEffectList.Remove(effect);
            if (effect.Pool != null)
            {
                effect.Pool.Unspawn(effect.gameObject);
            }
            else
            {
                GameObject.Destroy(effect.gameObject);
            }
        }

        private GameObject LoadEffectObj(string name, bool pool, bool active)
        {
            GameObject go = null;
            if (pool)
            {
                // The pooled path does no null check on the spawned object.
                go = Singleton<ObjectPoolManager>.Instance.GetPool(name).Spawn(active);
            }
            else
            {
                GameObject obj = Singleton<ResourceManager>.Instance.LoadGameObject(name) as GameObject;
                // Only the prefab path can fail softly: it logs an error and returns null, which
                // every Play method passes on.
                if (obj == null)
                {
                    StringBuilder strBui = new StringBuilder();
                    strBui.AppendFormat("the name \"{0}\" of effect is not exist!!!", name);
                    Singleton<LogManager>.Instance.Log(strBui.ToString(),LogManager.ELogType.ELT_Error);
                    return null;
                }
                go = GameObject.Instantiate(obj);
                go.SetActive(active);
            }
            return go;
        }

        // 播放场景特效
        public UEffect PlayEffectInWorld(string name, bool pool,
            Vector3 pos, Quaternion rotation, bool effectPool, float deTime = 0, bool active = true)
        {
            GameObject go = LoadEffectObj(name, pool, active);
            if (go == null)
            {
                return null;
            }
            UEffect effect = go.GetComponent<UEffect>();
            if (effect == null)
            {
                effect = go.AddComponent<UEffect>();
            }
            // The pool is stored on the effect so that release returns the object to the pool it
            // was spawned from.
            effect.Pool = pool ? Singleton<ObjectPoolManager>.Instance.GetPool(name) : null;
            // Activation comes before the callback is set, because OnEnable clears any callback
            // assigned earlier.
            effect.Active = active;
            // These two world-position overloads register no timer when effectPool is true, so
            // such effects stay tracked until released explicitly or by Destroy.
            if (!effectPool)
            {
                effect.OnLifeTimeEnd = DestroyEffect;
            }
            go.transform.position = pos;
            go.transform.rotation = rotation;
            mEffectList.Add(effect);
            return effect;
        }

        // 播放场景特效
        public UEffect PlayEffectInWorld(string name, bool pool,
            Vector3 pos, bool effectPool, float deTime = 0, bool active = true)
        {
            GameObject go = LoadEffectObj(name, pool, active);
            if (go == null)
            {
                return null;
            }
            UEffect effect = go.GetComponent<UEffect>();
            if (effect == null)
            {
                effect = go.AddComponent<UEffect>();
            }
            effect.Pool = pool ? Singleton<ObjectPoolManager>.Instance.GetPool(name) : null;
            effect.Active = active;
            if (!effectPool)
            {
                effect.OnLifeTimeEnd = DestroyEffect;
            }
            go.transform.position = pos;
            mEffectList.Add(effect);
            return effect;
        }

        public void PlayEffectRelativeToUnit(string name, bool pool,
            GameObject unit, float angle, float dis, Vector3 position, Vector3 rotation, bool effectPool,
            float deTime, bool active = true)
        {
            GameObject go = LoadEffectObj(name, pool, active);
            if (go == null)
            {
                return;
            }
            UEffect effect = go.GetComponent<UEffect>();
            if (effect == null)
            {
                effect = go.AddComponent<UEffect>();
            }
            effect.Pool = pool ? Singleton<ObjectPoolManager>.Instance.GetPool(name) : null;
            effect.Active = active;
            if (!effectPool)
            {
                effect.OnLifeTimeEnd = DestroyEffect;
            }
            else
            {
                // The indexer replaces any earlier timer entry stored for the same effect.
                mTimerDic[effect] = Singleton<TimerManager>.Instance.AddTimer(deTime, false, 0, TimerDestroyEffect, effect);
            }
            // Rotates the unit's forward by angle degrees around world up. Forward (0,0,1) with
            // angle 90 and dis 2 puts the effect 2 units along +x from the unit.
            Vector3 dir = Quaternion.AngleAxis(angle, Vector3.up) * unit.transform.forward;
            Vector3 pos = unit.transform.position + dir*dis;
            go.transform.position = pos;
            go.transform.forward = unit.transform.forward;
            // The offsets follow the effect's right and up axes after it has been turned to face
            // the unit's forward.
            go.transform.position += go.transform.right * position.x;
            go.transform.position += go.transform.up * position.y;
            // The final Euler angles replace the facing set above, so only the position keeps the
            // unit-relative offset.
            go.transform.eulerAngles = rotation;
            mEffectList.Add(effect);
        }

        // 播放场景特效
        public void PlayEffectPosIsDummy(string name, bool pool,
            GameObject dummy, Quaternion rotation, bool effectPool, float deTime = 0, bool active = true)
        {
            GameObject go = LoadEffectObj(name, pool, active);
            if (go == null)
            {
                return;
            }
            UEffect effect = go.GetComponent<UEffect>();
            if (effect == null)
            {
                effect = go.AddComponent<UEffect>();
            }
            effect.Pool = pool ? Singleton<ObjectPoolManager>.Instance.GetPool(name) : null;
            effect.Active = active;
            if (!effectPool)
            {
                effect.OnLifeTimeEnd = DestroyEffect;
            }
            else
            {
                mTimerDic[effect] = Singleton<TimerManager>.Instance.AddTimer(deTime, false, 0, TimerDestroyEffect, effect);
            }
            go.transform.position = dummy.transform.position;
            go.transform.rotation = rotation;
            mEffectList.Add(effect);
        }

        // 播放挂点特效
        public UEffect PlayEffectInDummy(string name, bool pool,
            GameObject dummy, bool effectPool, float deTime = 0, bool active = true,
            Action<UEffect> finishHandler = null,Timer.TimerAction finishTimerHandler = null)
        {
            GameObject go = LoadEffectObj(name, pool, active);
            if (go == null)
            {
                return null;
            }
            UEffect effect = go.GetComponent<UEffect>();
            if (effect == null)
            {
                effect = go.AddComponent<UEffect>();
            }
            effect.Pool = pool ? Singleton<ObjectPoolManager>.Instance.GetPool(name) : null;
            effect.Active = active;
            if (!effectPool)
            {
                // The caller's handler, which may be null, replaces DestroyEffect, so without
                // effectPool cleanup is left to that handler.
                effect.OnLifeTimeEnd = finishHandler;
            }
            else
            {
                mTimerDic[effect] = Singleton<TimerManager>.Instance.AddTimer(deTime, false, 0, TimerDestroyEffect, effect);
            }
            // The effect is parented to the dummy and follows it; no position or rotation is set
            // here.
            Helper.AddChild(go, dummy);
            mEffectList.Add(effect);
            return effect;
        }

        // 播放挂点特效
        public UEffect PlayEffectInUnit(string name, bool pool,
            GameObject unit, bool effectPool, Vector3 scale, float deTime = 0, bool active = true)
        {
            GameObject go = LoadEffectObj(name, pool, active);
            if (go == null)
            {
                return null;
            }
            UEffect effect = go.GetComponent<UEffect>();
            if (effect == null)
            {
                effect = go.AddComponent<UEffect>();
            }
            effect.Pool = pool ? Singleton<ObjectPoolManager>.Instance.GetPool(name) : null;
            effect.Active = active;
            if (!effectPool)
            {
                effect.OnLifeTimeEnd = DestroyEffect;
            }
            else
            {
                mTimerDic[effect] = Singleton<TimerManager>.Instance.AddTimer(deTime, false, 0, TimerDestroyEffect, effect);
            }
            Helper.AddChild(go, unit);
            // Scale is applied after parenting, so it is relative to the unit's scale.
            go.transform.localScale = scale;
            mEffectList.Add(effect);
            return effect;
        }
    }
}
