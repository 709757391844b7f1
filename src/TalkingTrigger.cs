/*
 * One-time dialogue trigger. Build loads talking rows for two marker integers. It destroys the
 * trigger if there are none or if the saved record for the first row is already marked shown. On
 * Player entry it disables the collider and opens the talking panel; when the panel closes, the
 * callback clears the player's input block and destroys the trigger.
 */
using UnityEngine;
using System;

public class TalkingTrigger : SceneObjectScriptableBase
{
    [SerializeField] BoxCollider trigger;

    /// <summary>
    /// 对话剧情数组
    /// </summary>
    System.Collections.Generic.List<StTalking> stTalking;

    public override void Build(params string[] properties)
    {
        stTalking = LocalDataService.GetStTalkingsByMapIds(int.Parse(properties[0]), int.Parse(properties[1]));

        // Because && binds tighter than ||, the last clause only destroys the trigger when a saved
        // record exists and is marked shown.
        if (stTalking == null || stTalking.Count <= 0 || LocalDataService.GetDyTalkingByStId(stTalking[0].id) != null && LocalDataService.GetDyTalkingByStId(stTalking[0].id).shown == true)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            StartTalking();
            // Disabling the collider stops the panel from reopening before the callback destroys
            // the trigger.
            trigger.enabled = false;
        }
    }

    private void StartTalking()
    {
        //传入对话剧情和回调函数
        TalkingUIManager.OpenTalkingPanel(stTalking, () =>
        {
            //玩家需要解除控制
            PlayerController.curPlayer.inputBlock = false;
            Destroy(gameObject);
        });
    }
}
