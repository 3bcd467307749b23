using UnityEngine;
using DG.Tweening;

public class TestCoinPlay : MonoBehaviour
{
    public Transform m_target;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            // Pressing A again starts a new tween from the current position; the earlier tween is
            // not killed here, so both can drive the transform at once.
            transform.DOMove(m_target.position, 2.0f).SetEase(Ease.InCubic);
        }
    }
}
