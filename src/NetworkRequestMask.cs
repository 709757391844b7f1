using System.Collections;
using UnityEngine;

/// <summary>
/// 网络请求挡板
/// </summary>
public class NetworkRequestMask : MonoBehaviour
{
    private float startTime;

    /// <summary>
    /// The countdown restarts each time the mask is enabled.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("TimeOut");
    }

    /// <summary>
    /// 请求超时协程。
    /// </summary>
    private IEnumerator TimeOut()
    {
        startTime = Time.time;
        while (true)
        {
            // The mask removes itself after 5 seconds or as soon as the network is unreachable, so
            // input is never blocked longer than that.
            if (Time.time - startTime >= 5)
            {
                break;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }

    void OnDisable()
    {
        // Stopped by name, so the running countdown stops; OnEnable starts a new one.
        StopCoroutine("TimeOut");
    }
}
