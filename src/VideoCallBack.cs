/*
 * Receives video ad callbacks from Android through a Java listener proxy. One reports whether ad
 * data loaded and the other whether playback finished normally; both only log.
 */
using UnityEngine;

/// <summary>
/// 视频广告回调
/// </summary>
public class VideoCallBack : AndroidJavaProxy
{
    public VideoCallBack() : base("com.u3d.dramenex.unityAndroid.AdListener.VideoCallBack") { }
    public void DlgAdvEventIsSuccess(int type, bool isSuccess)
    {
        Debug.Log("视频数据获取回调 callback ----------: " + type+isSuccess);
    }

    public void DlgAdvEventEnd(int type, bool isSuccess)
    {
        Debug.Log("视频是否正常播放完毕回调 callback ---------: " + type + isSuccess);
    }
}
