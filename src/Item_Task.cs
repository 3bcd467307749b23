/*
 * Draws one task row from a TaskData and the TaskPro config found by its m_id. initItem fills the
 * description in the chosen language, the progress text and the slider, then picks one look: the
 * receive sprite with a tick, or the uncollected sprite with the coin reward. coinCollect reads
 * the slider value that initItem set, so initItem must run first. Only a full slider passes the
 * row's index and data on to WndTask.playCoinCollect.
 */
using UnityEngine;
using UnityEngine.UI;
using JALMEDEX;

public class Item_Task : WindowItem {
    /// <summary>
    /// Row position, used here only as the value handed to WndTask.playCoinCollect.
    /// </summary>
    private int m_index;
    private TaskData m_data;

    //珠子完成效果
    public Image m_image_completed;
    //珠子钱币
    public Image m_image_coin;
    //珠子对勾
    public Image m_image_tick;
    //任务描述
    public Text m_text_taskdesc;
    //珠子钱币数量
    public Text m_text_coinCount;
    //珠子进度条
    public Slider m_slider_taskSchedule;
    //完成进度
    public Text m_text_progress;

    public Item_Task(WindowBase owner, GameObject parent, string rename, int index, TaskData data)
        : base(owner, parent, rename) {
        m_index = index;
        //珠子完成效果
        m_image_completed = GetImage("Image_BaseCompleted");
        //珠子钱币
        m_image_coin = GetImage("Image_Coin");
        //珠子对勾
        m_image_tick = GetImage("Image_Tick");
        //任务描述
        m_text_taskdesc = GetText("Text_taskdesc");
        //珠子钱币数量
        m_text_coinCount = GetText("Text_CoinCount");
        //珠子进度条
        m_slider_taskSchedule = GetSlider("Slider_Task");
        //完成进度
        m_text_progress = GetText("Text_Progress1");
        //存储数据
        m_data = data;
    }

    public override string PrefabName { get { return "UI/Item_Task"; } }


    /// <summary>
    /// Language setting 1 picks att_en and any other value picks att_cn. Progress is shown as
    /// m_num/att_num: for example, 3 of 5 gives "3/5" and 0.6, which shows the uncollected sprite
    /// with att_coin, while 5 of 5 gives exactly 1 and the tick look. m_is_action also forces the
    /// tick look, whatever the count. The division is done in float, so an att_num of 0 yields
    /// infinity or NaN rather than an exception.
    /// </summary>
    public void initItem() {
        //获取配置文件
        TaskPro pro = Singleton<PropertyManager>.Instance.att_taskPros[m_data.m_id];

        //判断是否已领取
        if (m_data.m_is_action)
        {
            //设置珠子为已完成且领取
            m_image_completed.sprite = SpriteManager.Instance.m_task_receive;
            //显示已领取对勾
            m_image_tick.gameObject.SetActive(true);
            //钱币不显示
            m_image_coin.gameObject.SetActive(false);
            //钱币数量不显示
            m_text_coinCount.gameObject.SetActive(false);
            //判断语言设置
            if (Singleton<PlayerDataManager>.Instance.att_SettingLanguage == 1) {
                //设置英文语言
                m_text_taskdesc.text = Singleton<PropertyManager>.Instance.att_textPros[pro.att_describe].att_en;
            } else {
                //设置中文语言
                m_text_taskdesc.text = Singleton<PropertyManager>.Instance.att_textPros[pro.att_describe].att_cn;
            }

            //设置完成数量
            m_text_progress.text = m_data.m_num + "/" + pro.att_num;
            //设置进度条
            m_slider_taskSchedule.value = (float)m_data.m_num / pro.att_num;
          
        }
        else
        {
            //判断语言设置
            if (Singleton<PlayerDataManager>.Instance.att_SettingLanguage == 1) {
                //设置英文语言
                m_text_taskdesc.text = Singleton<PropertyManager>.Instance.att_textPros[pro.att_describe].att_en;
            } else {
                //设置中文语言
                m_text_taskdesc.text = Singleton<PropertyManager>.Instance.att_textPros[pro.att_describe].att_cn;
            }
            //设置完成数量
            m_text_progress.text = m_data.m_num + "/" + pro.att_num;
            //设置进度条
            m_slider_taskSchedule.value = (float)m_data.m_num / pro.att_num;

            //判断是否完成
            if (m_slider_taskSchedule.value == 1)
            {
                //设置珠子
                m_image_completed.sprite = SpriteManager.Instance.m_task_receive;
                //显示已领取对勾
                m_image_tick.gameObject.SetActive(true);
                //钱币不显示
                m_image_coin.gameObject.SetActive(false);
                //钱币数量不显示
                m_text_coinCount.gameObject.SetActive(false);
            }
            else
            {
                //设置珠子
                m_image_completed.sprite = SpriteManager.Instance.m_task_uncollected;
                //显示钱币
                m_image_coin.gameObject.SetActive(true);
                //显示钱币数量
                m_text_coinCount.gameObject.SetActive(true);
                //设置钱币数量
                m_text_coinCount.text = pro.att_coin.ToString();
                //隐藏对勾图标
                m_image_tick.gameObject.SetActive(false);

            }

        }
        
    }


    /// <summary>
    /// Compares against the slider's value instead of recomputing m_num/att_num, so it depends on
    /// initItem having run. When m_is_action is set but progress is below full, nothing plays.
    /// </summary>
    public void coinCollect() {
        //判断是否完成
        if (m_slider_taskSchedule.value == 1){
            //播放钱币飞行动画
            Window<WndTask>.Instance.playCoinCollect(m_index, m_data);
        }
    }
}
