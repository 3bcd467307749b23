/*
 * Keyboard harness for reversing a Spine animation. Q and A play an animation forward from its
 * start, while W and S restart the same animation at the time the previous entry had reached and
 * play it backwards with a negative time scale. Each key first resets the skeleton to its setup
 * pose and clears all tracks, so no earlier pose or track blends in. A Start-event handler logs
 * the name of each animation as it begins.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class TestPlaySpine : MonoBehaviour
{
    public SkeletonAnimation m_animation;
    // Start is called before the first frame update
    void Start()
    {
        // Subscribes to the Start event, so the log fires when each animation begins.
        m_animation.AnimationState.Start += UISpineAniStart;
    }

    private TrackEntry entry;

    private float time = -1;

    private int reversedAnim;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_animation.skeleton.SetToSetupPose();
            m_animation.state.ClearTracks();
            entry = m_animation.state.SetAnimation(0, "e_fixed_R", false);
            entry.TrackTime = 0;
            entry.TimeScale = 1;
        }
        if(Input.GetKeyDown(KeyCode.W))
        {
            // Needs an earlier Q, A or S press, because only those branches set entry.
            time = entry.AnimationTime;
            m_animation.skeleton.SetToSetupPose();
            m_animation.state.ClearTracks();
            entry = m_animation.state.SetAnimation(0, "e_fixed_R", false);
            entry.TrackTime = time;
            entry.TimeScale = -1;
            reversedAnim = 1;
        }
        if(Input.GetKeyDown(KeyCode.A))
        {
            m_animation.skeleton.SetToSetupPose();
            m_animation.state.ClearTracks();
            entry = m_animation.state.SetAnimation(0, "e_fixed_to_idle_L", false);
            entry.TrackTime = 0;
            entry.TimeScale = 1;
        }else if(Input.GetKeyDown(KeyCode.S))
        {
            // Reads whichever entry was set last, so after Q this rewinds from the Q animation's
            // time into a different animation.
            time = entry.AnimationTime;
            m_animation.skeleton.SetToSetupPose();
            m_animation.state.ClearTracks();
            entry = m_animation.state.SetAnimation(0, "e_fixed_to_idle_L", false);
            entry.TrackTime = time;
            entry.TimeScale = -1;
            reversedAnim = 2;
        }
    }

    void LateUpdate()
    {

    }

    void UISpineAniStart(TrackEntry trackEntry)
    {
        OnSpineCallback(trackEntry.Animation);
    }

    // spine开始播放回调
    void OnSpineCallback(Spine.Animation animation)
    {
        Debug.Log(animation.name);
    }
}
