/*
 * Level select list. On open, it creates one Item_SelectLevel per level property, plus a trailing
 * item with null data, under ItemLevelContent, and computes the scroll limit from the item count.
 * Each show refreshes the coin label and each item's state from the current level, then scrolls
 * the content so the current level is in view. The zigzag layout is applied only on the first
 * show. setCoin refreshes just the coin label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public sealed class WndSelectLevel : Window<WndSelectLevel>
    {
        public override string PrefabName { get { return "UI/WndSelectLevel"; } }

        /// <summary>
        /// Taken from the first item created, once, while both are still zero.
        /// </summary>
        private float itemWidth = 0;
        private float itemHeight = 0;

        /// <summary>
        /// The layout offsets and rotations in OnShow add to the current values, so they run on the
        /// first show only; running them again would shift them further.
        /// </summary>
        private bool isFrist = true;

        private RectTransform parentT;
        private float m_scroll_limit = 0;

        private List<Item_SelectLevel> m_item_selectlevel_list = new List<Item_SelectLevel>();

        private Text m_text_coinCount;

        protected override void OnOpen()
        {
            GameObject parent = GameObject.Find("ItemLevelContent");
            int count = Singleton<PropertyManager>.Instance.att_levelPros.Count;
            int index = 0;
            foreach (var item in Singleton<PropertyManager>.Instance.att_levelPros)
            {
                int child_count = parent.transform.childCount;
                Item_SelectLevel item_SelectLevel = new Item_SelectLevel(this, parent, "SelectLevel" + index, index, item.Value);
                m_item_selectlevel_list.Add(item_SelectLevel);

                if (itemWidth == 0 && itemHeight == 0)
                {
                    itemWidth = m_item_selectlevel_list[0].m_item_width;
                    itemHeight = m_item_selectlevel_list[0].m_item_height;
                }

                item_SelectLevel.WndObject.gameObject.transform.SetSiblingIndex(child_count - index);
                index++;
            }
            int child_count1 = parent.transform.childCount;
            // Extra item past the last level, built with null level data. The count++ below
            // includes it in the scroll height.
            Item_SelectLevel item_SelectLevel1 = new Item_SelectLevel(this, parent, "SelectLevel" + index, index, null);
            m_item_selectlevel_list.Add(item_SelectLevel1);
            item_SelectLevel1.WndObject.gameObject.transform.SetSiblingIndex(child_count1 - index);
            count++;

            parentT = parent.transform.GetComponent<RectTransform>();
            // 441 is the item spacing and 1280 the view height; m_scroll_limit is the top scroll
            // limit and -m_scroll_limit the bottom. Example: 10 items give (4410 - 1280) / 2 = 1565.
            m_scroll_limit = (441f * count - 1280f) / 2f;

            m_text_coinCount = GetText("Text_coinCount");
        }

        protected override void OnShow()
        {
            m_text_coinCount.text = Singleton<PlayerDataManager>.Instance.coinRate(Singleton<PlayerDataManager>.Instance.att_player_coin);

            for (int i = 0; i < m_item_selectlevel_list.Count; i++)
            {
                if (isFrist)
                {
                    // First show: each child moves left by a quarter width; odd items then move
                    // right by a half, for a net quarter right. Example: width 400 puts even items
                    // at -100 and odd items at +100. Even items also rotate the selected image 43
                    // degrees and swing the white link around it.
                    GameObject child = m_item_selectlevel_list[i].WndObject.transform.Find("Item_SelectLevelChild").gameObject;
                    RectTransform childPos = child.GetComponent<RectTransform>();
                    childPos.anchoredPosition = new Vector2(childPos.anchoredPosition.x - itemWidth / 4, 0);
                    if (i == 0)
                    {
                        // The first item has no predecessor, so both of its link images are
                        // hidden.
                        m_item_selectlevel_list[i].m_image_linkgreen.gameObject.SetActive(false);
                        m_item_selectlevel_list[i].m_image_linkwhite.gameObject.SetActive(false);
                    }
                    if (i % 2 == 0)
                    {
                        m_item_selectlevel_list[i].m_image_selected.GetComponent<RectTransform>().Rotate(0, 0, 43);
                        m_item_selectlevel_list[i].m_image_linkwhite.GetComponent<RectTransform>().RotateAround(m_item_selectlevel_list[i].m_image_selected.gameObject.transform.position, Vector3.forward, 43);
                    }
                    else
                    {
                        childPos.anchoredPosition += new Vector2(itemWidth / 2, 0);
                    }
                }

                m_item_selectlevel_list[i].SetItemState(Singleton<PlayerDataManager>.Instance.att_cur_level);
            }

            isFrist = false;

            // Below level 3, the content stays at the top limit. Otherwise y drops 441 for each
            // level past 2, clamped at -m_scroll_limit. Example: with limit 1565, level 5 gives
            // 242, and level 10 gives -1963, clamped to -1565.
            if (Singleton<PlayerDataManager>.Instance.att_cur_level < 3)
            {
                parentT.anchoredPosition = new Vector2(parentT.anchoredPosition.x, m_scroll_limit);
            }
            else
            {
                float y = m_scroll_limit - 441 * (Singleton<PlayerDataManager>.Instance.att_cur_level - 2);
                if (y < -m_scroll_limit)
                {
                    y = -m_scroll_limit;
                }
                parentT.anchoredPosition = new Vector2(parentT.anchoredPosition.x, y);
            }
        }

        protected override void OnClicked(GameObject go)
        {
            base.OnClicked(go);

            switch (go.name)
            {
                case "Button_Return":
                    Hide();
                    break;
            }
        }

        protected override void OnAniCompleted(string name)
        {
            switch (name)
            {
                case "WndSelectLevel_close":
                    Hide();
                    break;
            }
        }

        public void setCoin()
        {
            m_text_coinCount.text = Singleton<PlayerDataManager>.Instance.coinRate(Singleton<PlayerDataManager>.Instance.att_player_coin);
        }
    }
}
