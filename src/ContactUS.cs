using UnityEngine;
public class ContactUS : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    public void OnClickContactUS()
    {
        // Click handler meant for UI wiring; it only logs.
        Debug.Log("LZ-------->联系我们");
    }
}
