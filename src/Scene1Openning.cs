using UnityEngine;

/// <summary>
/// After the opening plays, fades the screen out, then removes the opening and tells LevelManager
/// to continue.
/// </summary>
public class Scene1Openning : MonoBehaviour
{
    public GameObject openning;
    public ScreenFade screenFade;

    public void OpenningFinish()
    {
        // The opening is destroyed only after the fade finishes, so it stays visible during the
        // fade.
        StartCoroutine(screenFade.FadeOut(delegate () {
            GameObject.Destroy(openning);
            LevelManager.Instance.OnOpenningFinish();
        }));
    }
}
