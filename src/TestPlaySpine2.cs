/*
 * Keyboard harness that on A plays one Spine animation over a window. Playback starts at m_time,
 * clamped into the animation's duration, ends at the full duration, and runs at speed m_scale.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class TestPlaySpine2 : MonoBehaviour
{
    public SkeletonAnimation m_animation;

    public float m_time;

    public float m_scale;

    private float m_start_time;
    private float m_end_time;

    private TrackEntry entry;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            m_animation.skeleton.SetToSetupPose();
            m_animation.state.ClearTracks();
            entry = m_animation.state.SetAnimation(0, "e_fixed_to_idle_L", false);
            float animationTime = entry.animation.Duration;
            // For a 1.5-second animation, an m_time of 2 becomes 1.5 and an m_time of -0.3 becomes
            // 0.
            m_start_time = Mathf.Clamp(m_time, 0, animationTime);
            m_end_time = animationTime;
            entry.TimeScale = m_scale;
            entry.AnimationStart = m_start_time;
            entry.AnimationEnd = m_end_time;
        }
    }

}
