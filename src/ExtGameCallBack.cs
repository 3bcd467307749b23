/*
 * Gives Android code a callback that ends the game: its exit handler logs and quits the
 * application.
 */
using UnityEngine;

public class ExtGameCallBack : AndroidJavaProxy
{
    private AndroidJavaObject m_java_vivo;
    public ExtGameCallBack() : base("com.example.vivo.vivoListener.ExtGameCallBack") { }

    public void ExtGame()
    {
        Debug.Log("lz----退出  onSuccess----------: ");
        Application.Quit();
    }
}
