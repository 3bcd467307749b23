/*
 * Singleton that forwards text to the Unity console at the level chosen by ELogType, optionally
 * putting a timestamp in front. When the on-screen flag is set it also keeps a short history,
 * which OnGUI draws as labels.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace JALMEDEX
{
    public sealed class LogManager : Singleton<LogManager>
    {
        public enum ELogType
        {
            ELT_Msg,
            ELT_Warning,
            ELT_Error
        }

        /// <summary>
        /// mLogUI and mTimeStamp start false and logging starts enabled; this class gives them no
        /// setter.
        /// </summary>
        private bool mLogUI;
        private bool mTimeStamp;
        private bool mLogEnable = true;
        private List<string> mLogUIContent = new List<string>();

        public LogManager()
        {

        }

        public void Init()
        {
        }

        public void Log(string log, ELogType logType = ELogType.ELT_Msg)
        {
            // A disabled logger returns before any formatting or UI buffering.
            if (!mLogEnable)
            {
                return;
            }

            if(mTimeStamp)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0} {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), log);
                log = sb.ToString();
            }

            switch (logType)
            {
                case ELogType.ELT_Msg:
                    Debug.Log(log);
                    break;
                case ELogType.ELT_Warning:
                    Debug.LogWarning(log);
                    break;
                case ELogType.ELT_Error:
                    Debug.LogError(log);
                    break;
            }

            if (mLogUI)
            {
                // The history is cleared when it already holds more than 20 entries, so it shows 1
                // to 21 lines and starts over instead of scrolling.
                if (mLogUIContent.Count > 20)
                {
                    mLogUIContent.Clear();
                }
                mLogUIContent.Add(log);
            }
        }


        public void OnGUI()
        {
            for (int i = 0; i < mLogUIContent.Count; ++i)
            {
                // Entries are stacked 22 px apart from y = 100, each in a 300x20 label.
                GUI.Label(new Rect(0,100+i*22,300,20),mLogUIContent[i]);
            }
        }
    }

}
