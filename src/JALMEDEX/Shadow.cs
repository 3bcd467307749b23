/*
 * Plays a one-shot pulse on the object's x and y scale. Calling play starts a grow phase lasting
 * m_big_time, then a shrink phase lasting m_small_time, after which the scale snaps to m_min and
 * the component idles. Update runs a small state machine (0 idle, 1 growing, 2 shrinking) with a
 * countdown timer and a per-second scale speed.
 */
using UnityEngine;

namespace JALMEDEX
{
public class Shadow : MonoBehaviour
{
    public float m_min;
    public float m_max = 1.3f; //缩放范围

    private int m_state;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public float m_big_time = 0.23f;   //变大的时间
    public float m_small_time = 0.32f;  //变小的时间
    private float m_speed;            //变化速度

    // Update is called once per frame
    private float m_time; //计时器
    void Update()
    {
        if (m_state == 1)
        {
            if (m_time > 0)
            {
                m_time -= Time.deltaTime;
                if (m_time <= 0)
                {
                    // Only x and y pulse; z keeps its value.
                    transform.localScale = new Vector3(m_max, m_max, transform.localScale.z);
                    m_state = 2;
                    m_time = m_small_time;
                    // With the default values this is 1.3 / 0.32 ≈ 4.06 per second, and the final
                    // step snaps to m_min whatever the last frame reached.
                    m_speed = transform.localScale.x / m_time;
                    return;
                }
                transform.localScale += new Vector3(m_speed * Time.deltaTime, m_speed * Time.deltaTime, 0);
            }
        }
        else if (m_state == 2)
        {
            if (m_time > 0)
            {
                m_time -= Time.deltaTime;
                if (m_time <= 0)
                {
                    transform.localScale = new Vector3(m_min, m_min, transform.localScale.z);
                    m_state = 0;
                    return;
                }
                transform.localScale -= new Vector3(m_speed * Time.deltaTime, m_speed * Time.deltaTime, 0);
            }
        }
    }

    public void play()
    {
        m_state = 1;
        m_time = m_big_time;
        // Growth assumes the scale starts at 1: with the defaults, (1.3 - 1) / 0.23 ≈ 1.30 per
        // second.
        m_speed = (m_max - 1)/m_time;
    }
}
}
