/*
 * Runs one tutorial step. Build removes steps the saved progress has already reached. On contact
 * after the game begins, the trigger saves the advanced step, then either moves the camera toward
 * a sibling "CameraPos" or opens the step's guide panel. It also adds a GuideSign under a sibling
 * "GuideSign" marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideTrigger : SceneObjectScriptableBase
{
    [SerializeField] private BoxCollider trigger;

    [SerializeField] private int index;

    private Transform cameraFollowPos;

    private Transform guideSign;

    public GameObject arrow;
    
    public override void Build(params string[] properties)
    {
        index = int.Parse(properties[0]);
        // Example: a saved step of 2 removes the triggers for steps 1 and 2. Destroy takes effect
        // later, so the rest of Build still runs.
        if (LevelManager.Instance.playerInfo.gameguidestep >= index)
        {
            trigger.enabled = false;
            Destroy(gameObject);
        }

        cameraFollowPos = transform.parent.Find("CameraPos");
        guideSign = transform.parent.Find("GuideSign");
        
        // Only step 1 hides the arrow.
        arrow.SetActive(index != 1);
    }
    
    private void OnTriggerStay(Collider collider)
    {
        // Stay is used rather than Enter so that a player already inside the box when the game
        // begins still triggers the step.
        if (collider.tag.Equals("Player") && LevelManager.gameIsBegin)
        {
            if (GameGuideManager.instance)
            {
                GameGuideManager.instance.Close();
            }
            LevelManager.Instance.playerInfo.gameguidestep++;
            LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
            if (cameraFollowPos)
            {
                GameGuideManager.isGuiding = true;
                LevelManager.Instance.guideObjectPos = cameraFollowPos;
                PlayerController.curPlayer.CameraFollowAnimByGuide(index);
            }
            else
            {
                GameGuideManager.OpenGuidePanel(index);
            }

            if (guideSign)
            {
                NGUITools.AddChild(guideSign.gameObject, Resources.Load<GameObject>("New/SceneObject/GuideSign"));
            }
            // Disabling the box stops further Stay calls before the deferred Destroy takes effect.
            trigger.enabled = false;
            Destroy(gameObject);
        }
    }
}
