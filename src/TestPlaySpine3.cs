/*
 * Keyboard harness that maps keys to one-shot Spine animations on track 0. Q, W and E play the
 * left-side fixed-to-fall, fall and die animations, and A, S and E play the right-side ones.
 * Before each one it resets to the setup pose and clears all tracks.
 */
using UnityEngine;
using Spine.Unity;

public class TestPlaySpine3 : MonoBehaviour
{
    public SkeletonAnimation m_animation;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            m_animation.skeleton.SetToSetupPose();
            m_animation.state.ClearTracks();
            m_animation.state.SetAnimation(0, "e_fixed_to_fall_L", false);
        }
        else if (Input.GetKeyDown(KeyCode.W))
        {
            m_animation.skeleton.SetToSetupPose();
            m_animation.state.ClearTracks();
            m_animation.state.SetAnimation(0, "e_fall_L", false);
        }
        else if (Input.GetKeyDown(KeyCode.E))
        {
            m_animation.skeleton.SetToSetupPose();
            m_animation.state.ClearTracks();
            m_animation.state.SetAnimation(0, "e_die", false);
        }


        if (Input.GetKeyDown(KeyCode.A))
        {
            m_animation.skeleton.SetToSetupPose();
            m_animation.state.ClearTracks();
            m_animation.state.SetAnimation(0, "e_fixed_to_fall_R", false);
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            m_animation.skeleton.SetToSetupPose();
            m_animation.state.ClearTracks();
            m_animation.state.SetAnimation(0, "e_fall_R", false);
        }
        else if (Input.GetKeyDown(KeyCode.E))
        {
            m_animation.skeleton.SetToSetupPose();
            m_animation.state.ClearTracks();
            m_animation.state.SetAnimation(0, "e_die", false);
        }
    }
}
