/*
 * One selectable skin entry in the skin window. The constructor finds the button, its first child
 * icon, the selection overlay and the lock overlay, and fills the sprites from SpriteManager lists
 * indexed by the skin's att_icon. A click hands this entry to WndSkin.select, while setSel and
 * setLock only toggle overlays, so the skin window decides which entry is selected or locked.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using JALMEDEX;

public class Item_SkinBtn : WindowItem {
    private int m_index;
    private SkinPro m_pro;
    private Image m_ImageBtn, m_ImageSel;
    private Image m_ImageIcon;
    private Image imageZz;

    public Item_SkinBtn(WindowBase owner, GameObject parent, string rename, int index, SkinPro pro)
        : base(owner, parent, rename) {
        m_index = index;
        m_pro = pro;
        //初始化数据
        Button btn_sure = GetButton("Button_SkinBtn");
        m_ImageBtn = btn_sure.gameObject.GetComponent<Image>();
        m_ImageIcon = btn_sure.transform.GetChild(0).gameObject.GetComponent<Image>();
        m_ImageBtn.sprite=SpriteManager.Instance.m_roleClickIcon_spList[m_pro.att_icon];
        m_ImageIcon.sprite = SpriteManager.Instance.m_roleIcon_spList[m_pro.att_icon];
        m_ImageSel = GetImage("Image_Sel");
        imageZz = GetImage("Image_Zz");
    }

    public override string PrefabName { get { return "UI/Item_SkinBtn"; } }

    public SkinPro att_pro { get { return m_pro; } }

    private void InitItem() {
    }

    protected override void OnClicked(GameObject go) {
        base.OnClicked(go);
        switch (go.name) {
            case "Button_SkinBtn":
                Window<WndSkin>.Instance.select(this);
                break;
        }
    }

    public void setLock(bool l) {
        imageZz.gameObject.SetActive(l);
    }

    public void setSel(bool b) {
        m_ImageSel.gameObject.SetActive(b);
        // A selected button stops receiving raycasts, so it cannot be clicked again until it is
        // deselected; the icon then takes the sprite from the click list, and otherwise the plain
        // one.
        m_ImageBtn.raycastTarget = !b;
        if (!m_ImageBtn.raycastTarget) {
            m_ImageIcon.sprite = SpriteManager.Instance.m_roleClickIcon_spList[m_pro.att_icon];
        } else {
            m_ImageIcon.sprite = SpriteManager.Instance.m_roleIcon_spList[m_pro.att_icon];
        }
    }
}
