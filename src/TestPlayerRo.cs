/*
 * Each frame rotates this object around m_point at 15 degrees per second. It also moves two
 * objects to the left and right hand bones of the skeleton on m_obj, plus inspector offsets.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class TestPlayerRo : MonoBehaviour
{
    public GameObject m_point;
    public GameObject m_obj;

    public GameObject m_left_obj;
    public GameObject m_right_obj;

    public Vector2 m_left_offset;
    public Vector2 m_right_offset;

    private Bone m_bone_leftHand;
    private Bone m_bone_rightHand;

    // Start is called before the first frame update
    void Start()
    {
        SkeletonAnimation spineAni = m_obj.GetComponent<SkeletonAnimation>();
        m_bone_leftHand = spineAni.Skeleton.FindBone("shou_l_3");
        m_bone_rightHand = spineAni.Skeleton.FindBone("shou_r_3");
    }

    // Update is called once per frame
    void Update()
    {
        // Rotation is skipped while m_point is unset, but hand tracking still runs.
        if (m_point != null)
        {
            transform.RotateAround(m_point.transform.position, Vector3.back, -15 * Time.deltaTime);
        }

        // Bone coordinates are skeleton-relative but are written here as world positions, with z
        // set to 0.
        m_left_obj.transform.position = new Vector3(m_bone_leftHand.WorldX + m_left_offset.x, m_bone_leftHand.WorldY + m_left_offset.y);
        m_right_obj.transform.position = new Vector3(m_bone_rightHand.WorldX + m_right_offset.x, m_bone_rightHand.WorldY + m_right_offset.y);

    }
}
