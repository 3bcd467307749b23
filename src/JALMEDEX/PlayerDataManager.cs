/*
 * Keeps the player's saved state in memory and mirrors changes into PlayerPrefs. This covers
 * settings, name, coins, level, ad count, skins, daily tasks, per-level checkpoints and the stones
 * recorded in each level. Init must run once, after the PropertyManager tables are loaded; it
 * loads player data first because task selection reads the current level. Lists and archives are
 * stored as delimited strings, built from the tables when no save exists, and each save method
 * rewrites its whole string. Coin changes refresh whichever coin-showing windows are open, and
 * Reset followed by Destroy wipes all stored keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JALMEDEX
{
    public sealed class PlayerDataManager : Singleton<PlayerDataManager>
    {
        /// 设置-语言
        private int m_SettingLanguage;
        /// 设置-声音
        private int m_SettingSound;
        /// 设置-音乐
        private int m_SettingMusic;
        /// 设置-震动
        private int m_SettingVibrate;
        /// 玩家名字
        private string m_player_name;
        /// 玩家金币
        private long m_player_coin;
        /// 当前等级
        private int m_cur_level;
        /// 总广告数
        private int m_cur_ads;
        /// 当前皮肤
        private string m_cur_skin;
        /// 皮肤
        private List<SkinProData> m_skin_list = new List<SkinProData>();
        /// 每日任务
        private List<TaskData> m_taskData_list = new List<TaskData>();
        // 关卡存档
        private Dictionary<string, LevelArchives> m_levelArchives = new Dictionary<string, LevelArchives>();
        // 石头的存档、读档
        private Dictionary<string, List<StoneArchives>> m_stoneArchives = new Dictionary<string, List<StoneArchives>>();
        //引导状态
        private bool m_is_teach;
        /// 重置
        private bool m_reset;

        /// 构造函数
        public PlayerDataManager()
        {

        }

        /// <summary>
        /// 语言
        /// </summary>
        public int att_SettingLanguage
        {
            get
            {
                return m_SettingLanguage;
            }
        }

        /// <summary>
        /// 设置语言
        /// </summary>
        public void SetSettingLanguage(int v)
        {
            m_SettingLanguage = v;
            // The language is cached at load time and updated only here, so readers get the field
            // rather than PlayerPrefs.
            PlayerPrefs.SetInt("SettingLanguage", v);
        }

        /// <summary>
        /// 设置-声音
        /// </summary>
        public int GetSound
        {
            get
            {
                // Each read goes back to PlayerPrefs, defaulting to 1 when nothing has been
                // written yet.
                m_SettingSound = PlayerPrefs.GetInt("SettingSound", 1);
                return m_SettingSound;
            }
        }

        public void SetSettingSound(int v)
        {
            m_SettingSound = v;
            PlayerPrefs.SetInt("SettingSound", v);

            // Convert.ToBoolean(int) is false only for 0, so any non-zero v turns effects on and 0
            // mutes them.
            Singleton<AudioManager>.Instance.MuteOfAudioEffect = !Convert.ToBoolean(v);
        }

        /// <summary>
        /// 取得-音乐
        /// </summary>
        public int GetMusic
        {
            get
            {
                m_SettingMusic = PlayerPrefs.GetInt("SettingMusic", 1);
                return m_SettingMusic;
            }
        }

        public void SetSettingMusic(int v)
        {
            m_SettingMusic = v;
            PlayerPrefs.SetInt("SettingMusic", v);

            // The same rule applies to music: 0 mutes it and any other value unmutes it.
            Singleton<AudioManager>.Instance.MuteOfMusic = !Convert.ToBoolean(v);
        }

        /// <summary> 
        /// 取得-震动
        /// </summary>
        public int GetVibrate
        {
            get
            {
                m_SettingVibrate = PlayerPrefs.GetInt("SettingVibrate", 1);
                return m_SettingVibrate;
            }
        }

        /// <summary>
        /// 设置-震动
        /// </summary>
        public void SetSettingVibrate(int v)
        {
            m_SettingVibrate = v;
            // Unlike sound and music, vibration has no side effect here; only the stored value
            // changes.
            PlayerPrefs.SetInt("SettingVibrate", v);

        }


        /// <summary>
        /// 玩家名字
        /// </summary>
        public string att_player_name
        {
            get
            {
                return m_player_name;
            }
        }

        /// <summary>
        /// 玩家金币
        /// </summary>
        public long att_player_coin
        {
            get
            {
                return m_player_coin;
            }
        }

        /// <summary>
        /// 当前等级
        /// </summary>
        public int att_cur_level
        {
            get
            {
                return m_cur_level;
            }
        }

        /// <summary>
        /// 总广告数
        /// </summary>
        public int att_cur_ads
        {
            get
            {
                return m_cur_ads;
            }
        }

        /// <summary>
        /// 加载玩家数据
        /// </summary>
        private void loadPlayerData()
        {
            string str = SystemInfo.deviceUniqueIdentifier;
            // For example, an identifier starting "abcdef" gives "Pl_abcde", and a shorter
            // identifier is used whole. The result is only the default used when no name has been
            // saved.
            if (str.Length > 5)
            {
                str = str.Substring(0, 5);
            }
            str = "Pl_" + str;

            m_player_name = PlayerPrefs.GetString("Data_Player_Name", str);
            // Coins are stored as a string because PlayerPrefs has no 64-bit integer type.
            // Convert.ToInt64 throws if the stored text is not a number.
            m_player_coin = Convert.ToInt64(PlayerPrefs.GetString("Data_Player_Coin", "0"));
            // A fresh save starts at level 1 with zero coins and zero ads.
            m_cur_level = PlayerPrefs.GetInt("Data_Player_CurLevel", 1);
            m_cur_ads = PlayerPrefs.GetInt("Data_Player_CurAds", 0);
            m_SettingLanguage = PlayerPrefs.GetInt("SettingLanguage", 1);
        }

        /// <summary>
        /// 添加金币
        /// </summary>
        public void addCoin(int coin)
        {
            // coin may be negative, as unLockSkinCoin passes minus the price. This method does not
            // check the balance itself.
            m_player_coin += coin;
           
            PlayerPrefs.SetString("Data_Player_Coin", m_player_coin.ToString());
            // Each coin-showing window that is currently open is told to redraw its coin display.
            if (Window<WndHome>.Exist)
            {
                Window<WndHome>.Instance.setCoin();
            }
           

            if(Window<WndHud>.Exist)
            {
                Window<WndHud>.Instance.setCoin();
            }

            if (Window<WndSkin>.Exist)
            {
                Window<WndSkin>.Instance.setCoin();
            }

            if (Window<WndTask>.Exist)
            {
                Window<WndTask>.Instance.setCoin();
            }

            if (Window<WndSelectLevel>.Exist)
            {
                Window<WndSelectLevel>.Instance.setCoin();
            }
        }

        /// <summary>
        /// 添加广告
        /// </summary>
        /// <param name="ads"></param>
        public void addAds(int ads)
        {
            m_cur_ads += ads;
            // The count only grows here; unLockSkinAds compares skin thresholds against this
            // running total.
            PlayerPrefs.SetInt("Data_Player_CurAds", m_cur_ads);
        }

        /// <summary>
        /// 改名
        /// </summary>
        /// <param name="name"></param>
        public void setName(string name)
        {
            // Null or empty names are ignored, so the stored name can never be blanked.
            if (String.IsNullOrEmpty(name))
                return;

            m_player_name = name;
            PlayerPrefs.SetString("Data_Player_Name", m_player_name);

           
        }

        /// <summary>
        /// 设置当前等级
        /// </summary>
        /// <param name="level"></param>
        public void setCurLevel(int level)
        {
            m_cur_level = level;
            // Setting the level does not unlock skins by itself; unLockSkinLevel has to be called
            // to apply the level thresholds.
            PlayerPrefs.SetInt("Data_Player_CurLevel", m_cur_level);
        }

        //大数值字符转换
        public string coinRate(long coin)
        {
            long amount = coin;
            string num = amount.ToString();
            // Zero is handled first because the "#,###" format prints nothing for 0.
            if (coin == 0)
            {
                num = amount.ToString();
                return num;
            }
            // Length counts characters, including a minus sign. Up to six characters the full
            // value is grouped: 999999 gives "999,999" and -1500 gives "-1,500".
            if (num.Length < 7)
            {
                num = amount.ToString("#,###");
                return num;
            }
            else if (num.Length < 10)
            {
                // Seven to nine digits: 1234567 / 1000 = 1234, shown as "1,234K". Integer division
                // drops the remainder.
                amount = amount / 1000; //千  1K = 1000
                num = amount.ToString("#,###") + "K";
                return num;
            }
            else if (num.Length < 13)
            {
                // For example, 12345678901 (11 digits) / 1000000 = 12345, shown as "12,345M".
                amount = amount / 1000000; //百万  1M = 1000000
                num = amount.ToString("#,###") + "M";
                return num;
            }
            else if (num.Length < 16)
            {
                amount = amount / 1000000000; //十亿  1B = 1000000000
                num = amount.ToString("#,###") + "B";
                return num;
            }
            else if (num.Length < 19)
            {
                // Sixteen to eighteen digits: 1000000000000000 / 1000000000000 = 1000, shown as
                // "1,000T".
                amount = amount / 1000000000000; //万亿  1T = 1000000000000
                num = amount.ToString("#,###") + "T";
                return num;
            }
            else if (num.Length < 21)
            {
                // A long has at most 19 digits, so values from 1000000000000000000 up fall here:
                // divided by 1000000000000000 that gives 1000, shown as "1,000AA".
                amount = amount / 1000000000000000; //千兆  1AA = 1000000000000000
                num = amount.ToString("#,###") + "AA";
                return num;
            }
            else if (num.Length < 24)
            {
                amount = amount / 1000000000000000000; //百万兆  1AD = 1000000000000000000
                num = amount.ToString("#,###") + "AD";
                return num;
            }
            else
            {
                num = amount.ToString("#,###");
                return num;
            }
        }

        /// <summary>
        /// 取得-当前皮肤
        /// </summary>
        public string att_cur_skin
        {
            get
            {
                return m_cur_skin;
            }
        }

        /// <summary>
        /// 皮肤列表
        /// </summary>
        public List<SkinProData> att_skin_list
        {
            get
            {
                // The live list is returned, so the entries passed to useSkin or unLockSkinCoin
                // are the same objects that saveSkin writes.
                return m_skin_list;
            }
        }

        /// <summary>
        /// 加载皮肤数据
        /// </summary>
        private void loadSkinData()
        {
            // 获取使用中的皮肤id
            m_cur_skin = PlayerPrefs.GetString("Data_Skin_Current", Global.DefaultSkin);
            // 获取所有皮肤数据
            string str_list = PlayerPrefs.GetString("Data_Skin_List");
            
            // 可能数据为空
            if (string.IsNullOrEmpty(str_list))
            {
                // Without a saved list, one entry is built per skin row, with only the default
                // skin unlocked. Nothing is written at this point, so each load rebuilds the list
                // from the table until an unlock calls saveSkin.
                foreach (var item in Singleton<PropertyManager>.Instance.att_skinPros)
                {
                    // 默认皮肤直接解锁
                    if (Global.DefaultSkin == item.Value.att_id)
                    {
                        SkinProData d = new SkinProData();
                        d.m_id = item.Value.att_id;
                        d.m_unlock = 1;
                        m_skin_list.Add(d);
                    }
                    else
                    {
                        SkinProData d = new SkinProData();
                        d.m_id = item.Value.att_id;
                        d.m_unlock = 0;
                        m_skin_list.Add(d);
                    }
                }
                return;
            }


            // The saved format is "id/unlock" entries joined by '#', for example "a/1#b/0", so
            // skin ids must not contain '/' or '#'. Rows added to the table after a save do not
            // appear in the list read back.
            string[] strs = str_list.Split('#');
            for (int i = 0; i < strs.Length; ++i)
            {
                string[] strs_item = strs[i].Split('/');

                // id和解锁状态(0，未解锁，1-已解锁)
                SkinProData d = new SkinProData();
                d.m_id = strs_item[0];
                d.m_unlock = Convert.ToInt32(strs_item[1]);
                m_skin_list.Add(d);
            }
        }

        /// <summary>
        /// 存储皮肤数据
        /// </summary>
        private void saveSkin()
        {
            string save_str = string.Empty;
            for (int i = 0; i < m_skin_list.Count; ++i)
            {
                SkinProData item = m_skin_list[i];

                string str = item.m_id + "/";
                str += item.m_unlock.ToString();

                // The separator goes only between entries, matching what loadSkinData splits.
                if (i < m_skin_list.Count - 1)
                    str += "#";

                save_str += str;
            }

            PlayerPrefs.SetString("Data_Skin_List", save_str);
        }

        /// <summary>
        /// 使用皮肤
        /// </summary>
        /// <param name="spd"></param>
        public void useSkin(SkinProData spd)
        {
            // A locked skin is not applied, but the home window is still asked to refresh its
            // skin.
            if(spd.m_unlock == 1)
            {
                m_cur_skin = spd.m_id;
                PlayerPrefs.SetString("Data_Skin_Current", m_cur_skin);
            }

            if(Window<WndHome>.Exist)
            {
                Window<WndHome>.Instance.setSkin();
            }
        }

        /// <summary>
        /// 金币解锁
        /// </summary>
        /// <param name="spd"></param>
        public void unLockSkinCoin(SkinProData spd)
        {
            // A purchase happens only for a locked skin of type 1 whose price the player can
            // afford; otherwise nothing changes. addCoin runs first, so the balance and open
            // windows update before the unlock is saved.
            if (spd.m_unlock == 0)
            {
                SkinPro sp = Singleton<PropertyManager>.Instance.getSkinPro(spd.m_id);

                // 金币解锁
                if (sp != null && sp.att_type == 1 && m_player_coin >= sp.att_num)
                {
                    addCoin(-sp.att_num);
                    spd.m_unlock = 1;
                    saveSkin();
                }
            }
        }

        /// <summary>
        /// 广告解锁
        /// </summary>
        public void unLockSkinAds()
        {
            // Unlocks every locked type 2 skin whose threshold is at or below the total ad count;
            // for example, att_num 3 with m_cur_ads 3 unlocks. The list is written only if at
            // least one skin changed.
            bool change = false;
            for (int i = 0; i < m_skin_list.Count; ++i)
            {
                SkinProData item = m_skin_list[i];

                if (item.m_unlock == 0)
                {
                    SkinPro sp = Singleton<PropertyManager>.Instance.getSkinPro(item.m_id);

                    // 广告解锁
                    if (sp.att_type == 2 && sp.att_num <= m_cur_ads)
                    {
                        item.m_unlock = 1;
                        change = true;
                    }
                }
            }

            if(change)
                saveSkin();
        }

        /// <summary>
        /// 达到一定等级解锁
        /// </summary>
        public void unLockSkinLevel()
        {
            // Runs the same scan for type 3 skins against the current level; for example, att_num
            // 5 unlocks once m_cur_level reaches 5.
            bool change = false;
            for (int i = 0; i < m_skin_list.Count; ++i)
            {
                SkinProData item = m_skin_list[i];

                if (item.m_unlock == 0)
                {
                    SkinPro sp = Singleton<PropertyManager>.Instance.getSkinPro(item.m_id);

                    // 等级解锁
                    if (sp.att_type == 3 && m_cur_level >= sp.att_num)
                    {
                        item.m_unlock = 1;
                        change = true;

                    }
                }
            }

            if (change)
                saveSkin();
        }

        /// <summary>
        /// 每日任务
        /// </summary>
        public List<TaskData> att_taskData_list
        {
            get
            {
                // The live list is returned; getTaskReward looks up the passed object in this same
                // list.
                return m_taskData_list;
            }
        }


        /// <summary>
        /// There are three paths. With no saved list, four new tasks are picked. With a list saved
        /// on an earlier calendar day and a current hour of 4 or later, the claimed tasks are
        /// replaced. Otherwise the saved list is read unchanged.
        /// </summary>
        private void loadTask()
        {
            string str_list = PlayerPrefs.GetString("Data_Task_List");

            // 可能数据为空
            if (string.IsNullOrEmpty(str_list))
            {
                str_list = string.Empty;

                // 随机分配4个任务
                List<TaskPro> tps = Singleton<PropertyManager>.Instance.att_taskPros;

                // Candidates are the indexes of table rows whose unlock level is at or below the
                // current level, which is why loadPlayerData must run first.
                List<int> unlockList = new List<int>();
                for (int index = 0; index < tps.Count; ++index)
                {
                    if (m_cur_level >= tps[index].att_unlocklevel)
                    {
                        unlockList.Add(index);
                    }
                }

                for (int i = 0; i < 4; ++i)
                {
                    // Each pick is removed from the pool, so the four tasks are distinct; the pool
                    // must hold at least four entries.
                    int pick = UnityEngine.Random.Range(0, unlockList.Count);
                    int taskIndex = unlockList[pick];
                    unlockList.RemoveAt(pick);

                    TaskPro tp = tps[taskIndex];
                    // Each row is "id/progress/claimed", with both numbers starting at 0.
                    string _str = tp.att_id + "/" + "0" + "/" + "0";

                    // 理解成数据库的一行
                    if (i < 3)
                        _str += "#";

                    str_list += _str;

                    // 写入
                    TaskData td = new TaskData();
                    td.m_id = tp.att_id;
                    td.m_num = 0;
                    td.m_is_action = false;
                    m_taskData_list.Add(td);
                }
                // 保存
                PlayerPrefs.SetString("Data_Task_List", str_list);
                // DateTime.ToString and Convert.ToDateTime below both use the current culture, so
                // the saved time is read back under the same culture settings.
                PlayerPrefs.SetString("Data_Task_Time", DateTime.Now.ToString());
                return;
            }

            string str_time = PlayerPrefs.GetString("Data_Task_Time");
            
            // 获取上一次的刷新时间
            DateTime saveTime = Convert.ToDateTime(str_time);
            // Example: saved at 23:00 on one day and opened at 03:00 the next, there is no
            // refresh; opened at 05:00 that next day, it refreshes. The saved time changes only on
            // a refresh, so a later launch that same day still refreshes once the hour reaches 4.
            DateTime currTime = DateTime.Now;
            // 跨天且已过4点则刷新
            if((currTime.Year != saveTime.Year || currTime.Month != saveTime.Month || currTime.Day != saveTime.Day) && currTime.Hour >= 4)
            {
                {
                    // 更新时间
                    PlayerPrefs.SetString("Data_Task_Time", currTime.ToString());
                    // 读取之前的进度
                    string[] strs = str_list.Split('#');
                    for (int i = 0; i < strs.Length; ++i)
                    {
                        TaskData td = new TaskData();
                        string[] _strs = strs[i].Split('/');
                        // The inner loop assigns the same three fields on each pass, so each row
                        // needs at least three '/'-separated parts.
                        for (int j = 0; j < _strs.Length; ++j)
                        {
                            td.m_id = Convert.ToInt32(_strs[0]);
                            td.m_num = Convert.ToInt32(_strs[1]);
                            td.m_is_action = Convert.ToBoolean(Convert.ToInt32(_strs[2]));
                        }

                        m_taskData_list.Add(td);
                    }
                    // 分配任务
                    List<TaskPro> tps = Singleton<PropertyManager>.Instance.att_taskPros;
                    List<int> sur_unlockList = new List<int>();
                    for (int index = 0; index < tps.Count; ++index)
                    {
                        if (m_cur_level >= tps[index].att_unlocklevel)
                        {
                            sur_unlockList.Add(index);
                        }
                    }
                    // 未领取的   从随机任务中移除
                    for (int j = 0; j < m_taskData_list.Count; j++)
                    {
                        // Unclaimed tasks keep their slot and progress, so their ids are taken out
                        // of the pool. List.Remove matches by value, comparing task ids with the
                        // row indexes held in the pool.
                        if (!m_taskData_list[j].m_is_action && sur_unlockList.Contains(m_taskData_list[j].m_id))
                        {
                            sur_unlockList.Remove(m_taskData_list[j].m_id);
                        }
                    }
                    for (int i = 0; i < m_taskData_list.Count; i++)
                    {
                        // Only slots marked claimed by getTaskReward get a new random task with
                        // progress reset to 0. The pool must still hold an entry for each claimed
                        // slot.
                        if (m_taskData_list[i].m_is_action)
                        {
                            m_taskData_list[i].m_is_action = false;

                            int taskIndex = sur_unlockList[UnityEngine.Random.Range(0, sur_unlockList.Count)];
                            // Removing the pick stops two refreshed slots from getting the same
                            // task.
                            sur_unlockList.Remove(taskIndex);

                            m_taskData_list[i].m_id = taskIndex;
                            m_taskData_list[i].m_num = 0;
                        }
                    }
                    // The refreshed list is saved at once; the branch below writes nothing, since
                    // it only reads.
                    saveTask();
                    
                }
            }
            else
            {
                // 读取之前的进度
                string[] strs = str_list.Split('#');
                for (int i = 0; i < strs.Length; ++i)
                {
                    TaskData td = new TaskData();
                    string[] _strs = strs[i].Split('/');
                    for (int j = 0; j < _strs.Length; ++j)
                    {
                        td.m_id = Convert.ToInt32(_strs[0]);
                        td.m_num = Convert.ToInt32(_strs[1]);
                        td.m_is_action = Convert.ToBoolean(Convert.ToInt32(_strs[2]));
                    }

                    m_taskData_list.Add(td);
                }
            }
        }

        /// <summary>
        /// 每日任务
        /// </summary>
        private void saveTask()
        {
            // Rebuilds the "id/progress/claimed" string with the flag as 0 or 1, the same layout
            // loadTask reads.
            string save_str = string.Empty;
            for(int i = 0; i < m_taskData_list.Count; ++i)
            {
                string _str = m_taskData_list[i].m_id + "/" + m_taskData_list[i].m_num + "/" + Convert.ToInt32(m_taskData_list[i].m_is_action);
                // 理解成数据库的一行
                if (i < m_taskData_list.Count - 1)
                    _str += "#";

                save_str += _str;
            }

            PlayerPrefs.SetString("Data_Task_List", save_str);
        }

        public void getTaskReward(TaskData td)
        {
            // A task object not in the current list earns nothing, but the list is saved either
            // way.
            if(m_taskData_list.Contains(td))
            {
                // The task id is used as an index into att_taskPros, so it must be a valid row
                // position.
                TaskPro taskPro = Singleton<PropertyManager>.Instance.att_taskPros[td.m_id];
                // The reward is paid once progress reaches the target. Marking the task claimed
                // keeps completeTaskSingleMode from adding more progress to it.
                if(td.m_num >= taskPro.att_num)
                {
                    td.m_is_action = true;
                    addCoin(taskPro.att_coin);
                }
            }

            saveTask();
        }

        /// <summary>
        /// 完成单局任务(单机)
        /// </summary>
        /// <param name="heightNum">单局高度</param>
        /// <param name="coinNum">单局金币</param>
        /// <param name="scoreNum">单局得分</param>
        /// <param name="comboNum">单局combo</param>
        /// <param name="perfectNum">单局perfect</param>
        public void completeTaskSingleMode(int heightNum, int coinNum, int scoreNum, int comboNum, int perfectNum)
        {
            // Each unclaimed task updates its progress by type. The "single" types keep the best
            // round: a best height of 40 stays 40 after a round of 35. The "addup" types sum
            // rounds, and the climb count adds 1 per call.
            for(int i = 0; i < m_taskData_list.Count; ++i)
            {
                TaskData td = m_taskData_list[i];
                if(!td.m_is_action)
                {
                    TaskPro taskPro = Singleton<PropertyManager>.Instance.att_taskPros[td.m_id];
                    switch(taskPro.att_type)
                    {
                        case TaskType.e_addup_climb_num:
                            td.m_num += 1;
                            break;
                        case TaskType.e_single_height_num:
                            if(heightNum > td.m_num)
                            {
                                td.m_num = heightNum;
                            }
                            break;
                        case TaskType.e_addup_height_num:
                            td.m_num += heightNum;
                            break;
                        case TaskType.e_single_coin_num:
                            if (coinNum > td.m_num)
                            {
                                td.m_num = coinNum;
                            }
                            break;
                        case TaskType.e_addup_coin_num:
                            td.m_num += coinNum;
                            break;
                        case TaskType.e_single_score_num:
                            if (scoreNum > td.m_num)
                            {
                                td.m_num = scoreNum;
                            }
                            break;
                        case TaskType.e_addup_score_num:
                            td.m_num += scoreNum;
                            break;
                        case TaskType.e_single_combo_num:
                            if (comboNum > td.m_num)
                            {
                                td.m_num = comboNum;
                            }
                            break;
                        case TaskType.e_single_perfect_num:
                            if (perfectNum > td.m_num)
                            {
                                td.m_num = perfectNum;
                            }
                            break;
                        case TaskType.e_addup_perfect_num:
                            td.m_num += perfectNum;
                            break;
                        // Task types not listed leave progress unchanged.
                        default:
                            break;
                    }

                    // 防止溢出
                    if (td.m_num > taskPro.att_num)
                    {
                        td.m_num = taskPro.att_num;
                    }
                }
            }
            saveTask();
        }
        
        /// <summary>
        /// 关卡存档
        /// </summary>
        public Dictionary<string, LevelArchives> att_levelArchives
        {
            get
            {
                // The live dictionary is returned; callers change entries in place and then call
                // saveLevelArchives.
                return m_levelArchives;
            }
        }
        // 读取存档
        private void loadLevelArchives()
        {
            string str = PlayerPrefs.GetString("Data_Level_Archives");

            // 为空 则从策划表中读取
            if (string.IsNullOrEmpty(str))
            {
                // 通过策划表读取存档
                foreach (var item in Singleton<PropertyManager>.Instance.att_levelPros)
                {
                    // With no save, a default archive is created for each level row and written at
                    // once, so later loads take the parsing path.
                    string key = item.Key;

                    // 读取出来，存入字典
                    LevelArchives d = new LevelArchives();
                    d.m_level_id = key;
                    m_levelArchives.Add(key, d);
                }
                // 存储所有创建的存档
                saveAllLevelArchives();
                return;
            }

            // 读取
            string[] strs = str.Split(',');
            // The saved format joins levels with ',' and fields with '#', in the order id, point,
            // map key, stone index, suspension. Ids and map keys must therefore not contain ',' or
            // '#'.
            for (int i = 0; i < strs.Length; ++i)
            {
                string[] _strs = strs[i].Split('#');

                LevelArchives d = new LevelArchives();
                d.m_level_id = _strs[0];
                d.m_archives_point = Convert.ToInt32(_strs[1]);
                d.m_map_key = _strs[2];
                d.m_stone_index = Convert.ToInt32(_strs[3]);
                d.m_suspension = Convert.ToInt32(_strs[4]);

                // Dictionary.Add throws if the same level id appears twice in the saved string.
                m_levelArchives.Add(d.m_level_id, d);
            }
        }

        /// <summary>
        /// 存储所有关卡的数据
        /// </summary>
        private void saveAllLevelArchives()
        {
            // i counts entries so that ',' goes after every entry but the last.
            int i = 0;

            string save_str = string.Empty;

            foreach (var item in m_levelArchives)
            {
                LevelArchives d = item.Value;

                // 开始存储
                string str = d.m_level_id + "#";
                str += d.m_archives_point + "#";
                str += d.m_map_key + "#";
                str += d.m_stone_index + "#";
                str += d.m_suspension;

                if (i < (m_levelArchives.Count - 1))
                    str += ",";

                save_str += str;
                i++;
            }

            PlayerPrefs.SetString("Data_Level_Archives", save_str);
        }

        /// <summary>
        /// 存储关卡的数据
        /// </summary>
        public void saveLevelArchives()
        {
            // Writes every level, not just the one that changed.
            saveAllLevelArchives();
        }

        /// <summary>
        /// 石头存档
        /// </summary>
        public Dictionary<string, List<StoneArchives>> att_stoneArchives
        {
            get
            {
                return m_stoneArchives;
            }
        }

        // 读取石头的存档、读档
        private void loadStoneArchives()
        {
            string str_list = PlayerPrefs.GetString("Data_Stone_Archives");

            // 可能数据为空
            if (string.IsNullOrEmpty(str_list))
            {
                // 初始化
                foreach (var item in Singleton<PropertyManager>.Instance.att_levelPros)
                {
                    // With no save, every level gets an empty list, and the string is written
                    // immediately with one "Empty" segment per level.
                    string key = item.Key;

                    // 读取出来，存入字典
                    List<StoneArchives> sa_list = new List<StoneArchives>();
                    m_stoneArchives.Add(key, sa_list);
                }

                // 存储所有创建的存档
                saveAllStoneArchives();
                return;
            }

            // 缓存
            List<string> list_level = new List<string>();
            // Saved segments carry no level id. The i-th ',' segment is paired with the i-th key
            // of att_levelPros, so the table's order and count must match the order the archive
            // was written in.
            foreach (var item in Singleton<PropertyManager>.Instance.att_levelPros)
            {
                string key = item.Key;
                list_level.Add(key);
            }
            
            // 读取
            string[] strs = str_list.Split(',');
            for (int i = 0; i < strs.Length; ++i)
            {
                // 没有内容
                if (strs[i] == EMPTY_STR)
                {
                    // The "Empty" marker written by saveAllStoneArchives maps back to an empty
                    // list for that level.
                    List<StoneArchives> list = new List<StoneArchives>();
                    m_stoneArchives.Add(list_level[i], list);
                    continue;
                }

                string[] _strs = strs[i].Split('#');
                List<StoneArchives> list_archives = new List<StoneArchives>();
                for (int j = 0; j < _strs.Length; ++j)
                {
                    // Each stone entry is "mapKey/index/type", and entries are joined by '#', so
                    // map keys must not contain '/', '#' or ','.
                    string[] __strs = _strs[j].Split('/');

                    StoneArchives sa = new StoneArchives();
                    sa.m_map_key = __strs[0];
                    sa.m_stone_index = Convert.ToInt32(__strs[1]);
                    sa.m_type = Convert.ToInt32(__strs[2]);

                    list_archives.Add(sa);
                }
                m_stoneArchives.Add(list_level[i], list_archives);
            }
        }

        /// <summary>
        /// Marks a level with no recorded stones, so the level still takes one segment in the saved
        /// string.
        /// </summary>
        private const string EMPTY_STR = "Empty";

        /// <summary>
        /// 存储所有石头的数据
        /// </summary>
        private void saveAllStoneArchives()
        {
            string save_str = string.Empty;

            int index = 0;
            foreach (var item in m_stoneArchives)
            {
                List<StoneArchives> sa_list = item.Value;
                string _str = string.Empty;

                // Writing the marker for an empty list keeps one segment per level, so positions
                // still line up on load.
                if (sa_list.Count <= 0)
                {
                    _str += EMPTY_STR;
                }
                else
                {
                    string archive_str = string.Empty;
                    for (int i = 0; i < sa_list.Count; ++i)
                    {
                        StoneArchives item_list = sa_list[i];

                        // 开始存储
                        archive_str = archive_str + item_list.m_map_key + "/";
                        archive_str += item_list.m_stone_index + "/";
                        archive_str += item_list.m_type;
                        if (i < sa_list.Count - 1)
                            archive_str += "#";
                    }
                    _str += archive_str;
                }

                save_str += _str;

                if (index < m_stoneArchives.Count - 1)
                    save_str += ",";

                index++;
            }
            PlayerPrefs.SetString("Data_Stone_Archives", save_str);
        }

        /// <summary>
        /// 存储某一个关卡的单个数据
        /// </summary>
        public void saveStoneArchives(Stone stone)
        {
            // A stone is identified by its parent GameObject's name and its position in that
            // parent Map's m_stone list. Renaming maps or reordering that list changes which saved
            // entries match.
            string map_key = stone.transform.parent.gameObject.name;
            int index = stone.transform.parent.GetComponent<Map>().m_stone.IndexOf(stone);
            int type = Convert.ToInt32(stone.m_type);

            // Only the level currently loaded in LevelManager is used, and its id must already be
            // a key in the archive.
            string level_key = Singleton<LevelManager>.Instance.att_level.att_pro.att_id;

            // 缓存
            StoneArchives cs = null;
            List<StoneArchives> sa_list = m_stoneArchives[level_key];
            for(int i = 0; i < sa_list.Count; ++i)
            {
                if(sa_list[i].m_map_key == map_key && sa_list[i].m_stone_index == index)
                {
                    cs = sa_list[i];
                    break;
                }
            }

            // 记录这个石头
            if(cs == null)
            {
                // An already recorded stone is left as it is, type included. Only a new stone is
                // added, and then every level is rewritten.
                cs = new StoneArchives();
                cs.m_map_key = map_key;
                cs.m_stone_index = index;
                cs.m_type = type;
                sa_list.Add(cs);

                // 存储所有数据
                saveAllStoneArchives();
            }
        }

        /// <summary>
        /// 清理石头的存档
        /// </summary>
        public void clearStoneArchives()
        {
            // Only the current level's stones are cleared; the other levels keep theirs, and all
            // levels are written again.
            string level_key = Singleton<LevelManager>.Instance.att_level.att_pro.att_id;
            List<StoneArchives> sa_list = m_stoneArchives[level_key];
            sa_list.Clear();

            // 存储所有数据
            saveAllStoneArchives();
        }

        /// <summary>
        /// 查看是否在当前已经移动的石头列表中
        /// </summary>
        /// <param name="mapKey"></param>
        /// <param name="stoneIndex"></param>
        /// <returns></returns>
        public bool inStoneArchives(string mapKey, int stoneIndex)
        {
            // Returns false when no level is loaded, without touching the archive.
            if (Singleton<LevelManager>.Instance== null || Singleton<LevelManager>.Instance.att_level == null)
            {
                return false;
            }

            string level_key = Singleton<LevelManager>.Instance.att_level.att_pro.att_id;
            List<StoneArchives> sa_list = m_stoneArchives[level_key];
            for (int i = 0; i < sa_list.Count; ++i)
            {
                if (sa_list[i].m_map_key == mapKey && sa_list[i].m_stone_index == stoneIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 第一次引导
        /// </summary>
        public bool att_is_teach
        {
            get
            {
                return m_is_teach;
            }
        }

        private void loadTeach()
        {
            // The default 1 turns the guide on for a new save; completeTeach stores 0 so the guide
            // stays off afterwards.
            m_is_teach = Convert.ToBoolean(PlayerPrefs.GetInt("Data_Teach", 1));
        }

        public void completeTeach()
        {
            m_is_teach = false;
            PlayerPrefs.SetInt("Data_Teach", 0);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // The loaders append to lists and use Dictionary.Add, so a second Init duplicates
            // skins and tasks and throws on level keys already present.
            loadPlayerData();
            loadSkinData();
            loadTask();
            loadLevelArchives();
            loadStoneArchives();
            loadTeach();
        }

        /// <summary>
        /// 摧毁
        /// </summary>
        public void Destroy()
        {
            // Acts only after Reset. DeleteAll removes every PlayerPrefs key the app stored,
            // settings included, and leaves the in-memory values as they are.
            if(m_reset)
                PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Only raises a flag; nothing is deleted until Destroy runs.
            m_reset = true;
        }

    }

    // 某关卡的存档点和存档
    public class LevelArchives
    {
        // 关卡id
        public string m_level_id;

        // 当前关卡的存档点
        public int m_archives_point;
        // 当前关卡的存档点的当前地图Key
        public string m_map_key;
        // 当前关卡的存档点的当前石头Index
        public int m_stone_index;
        // 当前关卡的存档点悬浮值
        public int m_suspension;

        /// <summary>
        /// A fresh level written out by saveAllLevelArchives looks like "id#-1##-1#0", with an
        /// empty map key between the two -1 values.
        /// </summary>
        public LevelArchives()
        {
            m_level_id = string.Empty;
            m_archives_point = -1;
            m_map_key = string.Empty;
            m_stone_index = -1;
            m_suspension = 0;
        }
    }

    // 某关卡的石头的存档、读档
    public class StoneArchives
    {
        // 地图
        public string m_map_key;
        // 石头下标
        public int m_stone_index;
        // 类型（普通、出现珍珠、移出珍珠）
        public int m_type;

        /// <summary>
        /// The -1 and empty defaults are replaced by parsed values on load and by real values in
        /// saveStoneArchives.
        /// </summary>
        public StoneArchives()
        {
            m_map_key = string.Empty;
            m_stone_index = -1;
            m_type = -1;
        }
    }
}
