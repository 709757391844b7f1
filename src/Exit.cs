/*
 * Keeps one object alive across scene loads and, when Escape or Backspace is pressed, calls Quit
 * on the current Android activity through the player's Java class.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("Quit");
                }
            }
        }
    }
}
