/*
 * Closes any open guide panel and removes itself the first time the player touches it.
 */
using UnityEngine;

public class GuideSign : SceneObjectScriptableBase
{
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            if (GameGuideManager.instance)
            {
                GameGuideManager.instance.Close();
            }
            
            Destroy(gameObject);
        }
    }
}
