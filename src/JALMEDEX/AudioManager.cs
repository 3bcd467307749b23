/*
 * Tracks one background-music source and any number of effect sources, keyed by clip name. Effect
 * sources are spawned from object pools in Play and stay in mAudioHash until Update finds them no
 * longer playing; Update then hands them back to their pool. Mute state comes from the music and
 * effect flags combined with mMute, and is copied onto a source when it starts. Init must run
 * before the flags reflect the player's saved settings. Destroy returns every tracked source and
 * the music source to their pools.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALMEDEX
{ 
    /// <summary>
    /// 类名：音频管理器
    /// 职责：播放背景音乐，音效
    /// </summary>
    public sealed class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// Instantiated directly in PlayBgm rather than spawned, and replaced whenever PlayBgm is
        /// called again.
        /// </summary>
        private AudioSource mBgmSource; // 背景音乐
        /// <summary>
        /// Scratch map rebuilt at the start of every Update; it only holds the sources found
        /// finished in that tick, grouped by name.
        /// </summary>
        private Dictionary<string, List<AudioSource>> mHandleHash = new Dictionary<string, List<AudioSource>>();
        /// <summary>
        /// Each key is the name passed to Play, which is also the pooled object's name, so
        /// GetPool(gameObject.name) finds the pool it came from.
        /// </summary>
        private Dictionary<string, List<AudioSource>> mAudioHash = new Dictionary<string, List<AudioSource>>();
        /// <summary>
        /// OR-ed with the music or effect flag whenever a source's mute is set.
        /// </summary>
        private bool mMute; // 是否全部关闭声音
        private bool mMuteOfMusic; // 关闭音乐
        private bool mMuteOfAudioEffect; // 关闭音效

        /// <summary>
        /// Pushes the change onto the current music source at once, so toggling it silences or
        /// resumes music mid-play.
        /// </summary>
        public bool MuteOfMusic
        {
            get { return mMuteOfMusic; }
            set
            {
                mMuteOfMusic = value;
                if (mBgmSource != null)
                {
                    mBgmSource.mute = mMute || mMuteOfMusic;
                }
            }
        }
        /// <summary>
        /// Only read when Play starts a new effect, so sources already playing keep the mute state
        /// they were given.
        /// </summary>
        public bool MuteOfAudioEffect
        {
            get { return mMuteOfAudioEffect; }
            set
            {
                mMuteOfAudioEffect = value;
            }
        }

        public void Init()
        {
            EnterLoadMusicAndSound();
        }

        /// <summary>
        /// 玩家进入游戏时，加载存在磁盘音乐和音效设置
        /// </summary>
        private void EnterLoadMusicAndSound()
        {
            // A stored value of exactly 1 means enabled; any other value mutes. Going through the
            // properties also updates an existing music source.
            if(Singleton<PlayerDataManager>.Instance.GetMusic == 1)
            {
                MuteOfMusic = false;
            }
            else
            {
                MuteOfMusic = true;
            }

            if(Singleton<PlayerDataManager>.Instance.GetSound == 1)
            {
                MuteOfAudioEffect = false;
            }
            else
            {
                MuteOfAudioEffect = true;
            }
        }

        /// <summary>
        /// Returns every tracked effect source and the music source to their pools; null entries
        /// are skipped.
        /// </summary>
        public void Destroy()
        {
            foreach(KeyValuePair<string, List<AudioSource>> kp in mAudioHash)
            {
                foreach(AudioSource audioSource in kp.Value)
                {
                    if(audioSource != null)
                    {
                        Singleton<ObjectPoolManager>.Instance.GetPool(audioSource.gameObject.name, 0).Unspawn(audioSource.gameObject);
                    }
                }
            }
            mAudioHash.Clear();
            mHandleHash.Clear();

            if(mBgmSource != null)
            {
                Singleton<ObjectPoolManager>.Instance.GetPool(mBgmSource.gameObject.name, 0).Unspawn(mBgmSource.gameObject);
            }
        }

        /// <summary>
        /// Runs in two passes: finished sources are gathered into mHandleHash first and released
        /// afterwards, because removing keys from mAudioHash while enumerating it would throw.
        /// </summary>
        public void Update(float fTick)
        {
            mHandleHash.Clear();

            foreach (KeyValuePair<string, List<AudioSource>> kp in mAudioHash)
            {
                List<AudioSource> audioSrcs = kp.Value;
                // Walking backwards keeps indexes valid when RemoveAt drops a null entry.
                for (int i = audioSrcs.Count - 1; i >= 0; --i)
                {
                    if (audioSrcs[i] == null)
                    {
                        audioSrcs.RemoveAt(i);
                        continue;
                    }

                    if (!audioSrcs[i].isPlaying)
                    {
                        List<AudioSource> tmp = null;
                        if (mHandleHash.ContainsKey(kp.Key))
                        {
                            tmp = mHandleHash[kp.Key];
                        }
                        else
                        {
                            tmp = new List<AudioSource>();
                            mHandleHash.Add(kp.Key, tmp);
                        }
                        tmp.Add(audioSrcs[i]);
                    }
                }
            }

            // Second pass: unspawn each finished source, take it out of its name's list, and drop
            // the key once the list is empty. For example, two "hit" sources of which one has
            // stopped leave one in the list and keep the key.
            foreach (KeyValuePair<string, List<AudioSource>> kp in mHandleHash)
            {
                List<AudioSource> audioSrcs = mAudioHash[kp.Key];
                foreach (AudioSource audioSrc in kp.Value)
                {
                    Singleton<ObjectPoolManager>.Instance.GetPool(audioSrc.gameObject.name, 0).Unspawn(audioSrc.gameObject);
                    audioSrcs.Remove(audioSrc);
                }
                if (audioSrcs.Count == 0)
                {
                    mAudioHash.Remove(kp.Key);
                }
            }
        }

        /// <summary>
        /// Counts tracked sources whose object name matches, across all lists. With instanceCount 3
        /// and three "hit" sources tracked, 3 &lt; 3 is false and Play refuses. A sound that has
        /// ended still counts until the next Update releases it.
        /// </summary>
        private bool CheckInstanceCount(string name, int instanceCount)
        {
            int count = 0;

            foreach (KeyValuePair<string, List<AudioSource>> kp in mAudioHash)
            {
                foreach (AudioSource audioSource in kp.Value)
                {
                    if (audioSource.gameObject.name == name)
                    {
                        count++;
                    }
                }
            }

            return count < instanceCount;
        }

        // 播放背景音乐
        public AudioSource PlayBgm(string name)
        {
            // Not pooled: the prefab is loaded and instantiated, then renamed to the requested
            // name.
            GameObject go = Singleton<ResourceManager>.Instance.LoadGameObject(name) as GameObject;
            GameObject bgmGo = GameObject.Instantiate(go);
            bgmGo.SetActive(true);
            bgmGo.name = name;
            AudioSource audioSrc = bgmGo.GetComponent<AudioSource>();
            audioSrc.mute = mMute || mMuteOfMusic;

            // The previous music object is destroyed outright before the new source takes its
            // place.
            if (mBgmSource != null)
            {
                GameObject.Destroy(mBgmSource.gameObject);
                mBgmSource = null;
            }

            mBgmSource = audioSrc;
            return audioSrc;
        }
        // 播放简单音乐
        public AudioSource Play(string name, int instanceCount = 3)
        {
            // Returns null for an empty name or when the instance limit is reached; callers must
            // check for null.
            if (string.IsNullOrEmpty(name) || !CheckInstanceCount(name, instanceCount))
            {
                return null;
            }

            List<AudioSource> audioSrcs = null;
            if (!mAudioHash.ContainsKey(name))
            {
                audioSrcs = new List<AudioSource>();
                mAudioHash.Add(name, audioSrcs);
            }
            else
            {
                audioSrcs = mAudioHash[name];
            }

            // The pool is looked up by name, and the spawned object is renamed so that
            // CheckInstanceCount and the later unspawn both match on that name.
            GameObject go = Singleton<ObjectPoolManager>.Instance.GetPool(name, 0).Spawn(true);
            go.name = name;
            AudioSource audioSrc = go.GetComponent<AudioSource>();
            audioSrc.mute = mMute || mMuteOfAudioEffect;
            audioSrc.Play();
            audioSrcs.Add(audioSrc);
            return audioSrc;
        }

        // 停止背景播放(已测)
        public void StopBgm()
        {
            if (mBgmSource != null)
            {
                mBgmSource.Stop();
                // Clearing mBgmSource afterwards makes a second StopBgm call do nothing.
                Singleton<ObjectPoolManager>.Instance.GetPool(mBgmSource.gameObject.name, 0).Unspawn(mBgmSource.gameObject);
                mBgmSource = null;
            }
        }
        // 停止声音
        public void Stop(string name, bool justStopFirst = false)
        {
            if (!mAudioHash.ContainsKey(name))
            {
                return;
            }

            List<AudioSource> audioSrcs = mAudioHash[name];
            if (audioSrcs == null || audioSrcs.Count == 0)
            {
                return;
            }

            // Stopping does not release anything here; the next Update sees isPlaying false and
            // returns the stopped sources to the pool.
            if (justStopFirst)
            {
                audioSrcs[0].Stop();
            }
            else
            {
                foreach (AudioSource audioSrc in audioSrcs)
                {
                    audioSrc.Stop();
                }
            }
        }
    }
}
