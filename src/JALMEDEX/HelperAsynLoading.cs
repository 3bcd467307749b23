/*
 * Loads a scene asynchronously and delays completion until the load has finished and a
 * caller-chosen minimum time has passed. The caller must call Update with the frame delta, and the
 * callback fires once per load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JALMEDEX
{
    public sealed class HelperAsynLoading : Singleton<HelperAsynLoading>
    {
        public delegate void DelegateOnLoadFinished();
        private string mSceneName;
        private AsyncOperation mAsynLoad;
        private DelegateOnLoadFinished mOnFinished;

        private float mExpectTime;

        private float mCurTime;

        /// <summary>
        /// Starts true so Update does nothing until a load begins.
        /// </summary>
        private bool mIsDone = true;

        public float LoadSceneProgress
        {
            get { return mAsynLoad.progress; }
        }

        public float TimeProgress
        {
            // Can exceed 1: with an expected time of 2 s and a load finishing at 3 s, it reads
            // 1.5.
            get { return mCurTime / mExpectTime; }
        }

        public float ExpectTime
        {
            get { return mExpectTime; }
        }

        public float CurTime
        {
            get { return mCurTime; }
        }

        public void LoadSceneAsyn(string name
            , DelegateOnLoadFinished callback
            , float expectTime)
        {
            mSceneName = name;
            mIsDone = false;
            mExpectTime = expectTime;
            mCurTime = 0.0f;
            mOnFinished = callback;
            mAsynLoad = SceneManager.LoadSceneAsync(mSceneName);
        }

        public void Update(float fTick)
        {
            if (mIsDone)
                return;

            mCurTime += fTick;

            // Example: with an expected time of 2 s and a load done at 0.8 s, the callback runs on
            // the first Update after 2 s.
            if (mAsynLoad.progress >= 1.0f && mCurTime >= mExpectTime)
            {
                // Set before the callback, so it cannot fire twice, and a callback that starts
                // another load is not cancelled.
                mIsDone = true;
                if (mOnFinished != null)
                    mOnFinished();
                else
                    UnityEngine.Debug.LogWarning("场景加载完成函数为空!!!");
            }
        }
    }

}
