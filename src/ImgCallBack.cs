/*
 * Implements a Java listener interface through AndroidJavaProxy so Android code can report
 * full-screen, banner and interstitial ad results into Unity; each callback only logs its type and
 * success flag.
 */
using UnityEngine;

/// <summary>
/// 全屏、横幅、插屏 广告回调
/// </summary>
public class ImgCallBack : AndroidJavaProxy
{
    public ImgCallBack() : base("com.u3d.dramenex.unityAndroid.AdListener.ImgCallBack") { }
    //全屏
    public void FullAdvEventIsSuccess(int type,bool isSuccess)
    {
        Debug.Log("全屏回调 callback onSuccess---------: "+type+isSuccess);
    }

    //横幅
    public void BannerAdvEventIsSuccess(int type, bool isSuccess)
    {
        Debug.Log("横幅回调 callback onSuccess---------: " + type + isSuccess);
    }

    //插屏
    public void CpAdvEventIsSuccess(int type, bool isSuccess)
    {
        Debug.Log("插屏回调 callback onSuccess---------: " + type + isSuccess);
    }
}
