/*
 * Counts a WndSettlement coin label up from 0 to a target. playCoin stores the label and target
 * and sets att_is_coin. Update runs only while that flag is true, adding steps to the label until
 * the target is reached. It then clears the flag, which lets WndSettlement accept clicks again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALMEDEX
{
    public class WndSettlementPlay : MonoBehaviour
    {
        private Text m_coin_text;
        private int m_coin;
        private int m_cur_coin;

        private float m_time = 0f;
        private float m_step_time = 0;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if(Window<WndSettlement>.Instance.att_is_coin)
            {
                m_time += Time.deltaTime;
                if(m_time >= m_step_time)
                {
                    // As many steps as fit in the frame, so the count ends within 1 s.
                    m_cur_coin = Mathf.Min(m_coin, m_cur_coin + (int)(m_time / m_step_time));
                    m_coin_text.text = "+" + m_cur_coin;

                    // Any leftover time is dropped when the timer resets.
                    m_time = 0;

                    if(m_cur_coin >= m_coin)
                    {
                        Window<WndSettlement>.Instance.att_is_coin = false;
                    }
                }
            }
        }

        public void playCoin(Text text, int coin)
        {
            m_coin_text = text;
            m_coin = coin;
            m_cur_coin = 0;

            Window<WndSettlement>.Instance.att_is_coin = true;
            m_time = 0f;
            m_step_time = 0.2f;
            // The step is 0.2 s unless that would take more than 1 s. Example: 3 coins take 0.6 s
            // at 0.2; 20 coins would take 4 s, so the step becomes 0.05 and the count ends in 1 s.
            if(m_step_time * m_coin > 1)
            {
                m_step_time = 1f / m_coin;
            }
        }
    }
}
