/*
 * Lets Android code call back into Unity when the user acknowledges the privacy notice; the
 * handler only logs.
 */
using UnityEngine;


public class PrivacyCallBack : AndroidJavaProxy
{
    private AndroidJavaObject m_java_vivo;
    public PrivacyCallBack() : base("com.u3d.dramenex.unityAndroid.AdListener.PrivacyCallBack") { }

    //我知道了
    public void iKnow()
    {
        Debug.Log("LZ---隐私声明我知道了回调 callback onSuccess----------: ");
    }
}
