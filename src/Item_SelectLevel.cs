/*
 * Builds one level button for a level-selection list from a prefab, and shows it as locked or
 * unlocked depending on whether level data was passed in. The constructor looks up the UI parts,
 * hides the highlight and mask, and then picks the sprites. SetItemState later compares the item's
 * index with the current level to mark the item as passed, current or ahead. OnClicked starts the
 * level through the home window, and only for unlocked items.
 */
using UnityEngine;
using JALMEDEX;
using DG.Tweening;
using UnityEngine.UI;

public class Item_SelectLevel : WindowItem
{
    int m_index;

    public Button m_button_enter;

    public Image m_image_linkwhite;
    public Image m_image_linkgreen;
    public Image m_image_selected;
    public Image m_image_mask;

    public GameObject m_image_impress;

    public float m_item_width;
    public float m_item_height;

    Image m_lock;

    LevelPro m_lp;

    /// <summary>
    /// A null lp makes the item show as locked. The index is compared against curLevel - 1 in
    /// SetItemState, so it counts from 0 while levels count from 1.
    /// </summary>
    public Item_SelectLevel(WindowBase owner, GameObject parent, string rename, int index, LevelPro lp)
        : base(owner, parent, rename)
    {
        // 关卡数据存在则为解锁
        m_lp = lp;
        // 编号
        m_index = index;

        // The item size comes from the child "Item_SelectLevelChild" rect rather than the root, so
        // the prefab must contain that child.
        m_item_width = WndObject.gameObject.transform.Find("Item_SelectLevelChild").GetComponent<RectTransform>().rect.width;
        m_item_height = WndObject.gameObject.transform.Find("Item_SelectLevelChild").GetComponent<RectTransform>().rect.height;

        m_button_enter = GetButton("Button_Level_Item");

        m_image_linkwhite = GetImage("Image_LinkWhite");

        m_image_selected = GetImage("Image_Selected");
        m_image_mask = GetImage("Image_Mask");

        m_image_linkgreen = GetImage("Image_LinkGreen");

        m_image_impress = m_button_enter.transform.Find("ImagePress").gameObject;

        m_lock = GetImage("Image_Lock");

        // 初始化
        InitItem();

        if (m_lp != null)
        {
            // att_bgTopId indexes both sprite lists, so it must be below the count of each list.
            m_button_enter.image.sprite = SpriteManager.Instance.m_levelClickIcon_spList[m_lp.att_bgTopId];
            m_image_impress.GetComponent<Image>().sprite = SpriteManager.Instance.m_levelIcon_spList[m_lp.att_bgTopId];

            m_lock.gameObject.SetActive(false);
        }
        else
        {

            m_button_enter.image.sprite = SpriteManager.Instance.m_lockLevelSp;
            m_image_impress.GetComponent<Image>().sprite = SpriteManager.Instance.m_lockLevelSp;

            m_lock.gameObject.SetActive(true);
        }

    }

    public override string PrefabName
    {
        get
        {
            return "UI/Item_SelectLevel";
        }
    }

    /// <summary>
    /// 初始化关卡
    /// </summary>
    void InitItem()
    {
        m_image_selected.gameObject.SetActive(false);
        m_image_mask.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置关卡状态
    /// </summary>
    public void SetItemState(int curLevel)
    {
        if (curLevel < 0)
        {
            Singleton<LogManager>.Instance.Log("curLevel<0", LogManager.ELogType.ELT_Error);
            return;
        }

        // Example with curLevel 3: indexes 0 and 1 count as earlier, index 2 is current, and index
        // 3 and up are later. Earlier items only hide the highlight and the mask; their button
        // raycast and interactable state are left as they were.
        if (m_index < curLevel - 1)
        {
            // 之前的关卡
            m_image_selected.gameObject.SetActive(false);
            m_image_mask.gameObject.SetActive(false);
        }
        else if (m_index == curLevel - 1)
        {
            // 当前的关卡
            m_image_selected.gameObject.SetActive(true);
            m_button_enter.gameObject.GetComponent<Image>().raycastTarget = true;
            m_button_enter.interactable = true;
            m_image_impress.SetActive(true);
            m_image_mask.gameObject.SetActive(false);
        }
        else
        {
            // 之后的关卡
            m_button_enter.gameObject.GetComponent<Image>().raycastTarget = false;
            // Turning off both raycastTarget and interactable keeps later items from receiving or
            // reacting to clicks.
            m_button_enter.interactable = false;

            m_image_selected.gameObject.SetActive(false);
            m_image_mask.gameObject.SetActive(true);

            m_image_impress.SetActive(false);
        }
    }

    /// <summary>
    /// 点击按钮事件
    /// </summary>
    /// <param name="go"></param>
    protected override void OnClicked(GameObject go)
    {
        // Locked items with no level data ignore clicks completely, including the base handler.
        if (m_lp != null)
        {
            base.OnClicked(go);

            switch (go.name)
            {
                case "Button_Level_Item":
                    // 加载场景
                    if (Window<WndHome>.Exist)
                    {
                        // The level's id is handed to the home window; if that window is not open,
                        // the click does nothing.
                        Window<WndHome>.Instance.startLevel(m_lp.att_id);
                    }

                    break;
            }
        }
    }
}
