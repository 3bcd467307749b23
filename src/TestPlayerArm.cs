/*
 * Keyboard harness that on A or S plays the left or right rotate animation through
 * Helper.playSpineAnimation. It then places two hand objects at the skeleton's hand bones plus
 * per-direction offsets set in the inspector.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using JALMEDEX;

public class TestPlayerArm : MonoBehaviour
{
    public SkeletonAnimation m_animation;

    public GameObject m_leftHand;
    public GameObject m_rightHand;

    public Vector2 LeftFixedLeftHand = Vector2.zero;
    public Vector2 LeftFixedRightHand = Vector2.zero;
    public Vector2 RightFixedLeftHand = Vector2.zero;
    public Vector2 RightFixedRightHand = Vector2.zero;

    private Bone m_bone_leftHand;
    private Bone m_bone_rightHand;

    private int m_suspension = 0;

    // Start is called before the first frame update
    void Start()
    {
        // The bones are looked up once and both keys read these references later, so a bone name
        // that doesn't exist leaves the reference null.
        m_bone_leftHand = m_animation.Skeleton.FindBone("shou-l");
        m_bone_rightHand = m_animation.Skeleton.FindBone("shou-r");
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            m_suspension = 1;
            Helper.playSpineAnimation(m_animation, "e_rotate_L", false);
            // Bone world coordinates are relative to the skeleton, so they are written to
            // localPosition. The two-argument Vector3 sets z to 0.
            m_leftHand.transform.localPosition = new Vector3(m_bone_leftHand.WorldX + LeftFixedLeftHand.x, m_bone_leftHand.WorldY + LeftFixedLeftHand.y);
            m_rightHand.transform.localPosition = new Vector3(m_bone_rightHand.WorldX + LeftFixedRightHand.x, m_bone_rightHand.WorldY + LeftFixedRightHand.y);
        }else if (Input.GetKeyDown(KeyCode.S))
        {
            m_suspension = 2;
            Helper.playSpineAnimation(m_animation, "e_rotate_R", false);
            m_leftHand.transform.localPosition = new Vector3(m_bone_leftHand.WorldX + RightFixedLeftHand.x, m_bone_leftHand.WorldY + RightFixedLeftHand.y);
            m_rightHand.transform.localPosition = new Vector3(m_bone_rightHand.WorldX + RightFixedRightHand.x, m_bone_rightHand.WorldY + RightFixedRightHand.y);
        }

    }

    void LateUpdate()
    {

    }

}
