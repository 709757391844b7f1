/*
 * Level exit. When a living player enters, it marks the game over, blocks input and hides the main
 * UI. It then looks up finish-position talkings for the current level. If there are any, the
 * ending runs after the dialogue closes; otherwise it runs at once. The ending either plays the
 * ending helicopter's animation found by SceneManager, or, with no helicopter, sets WaitTimeWin to
 * 0.1, switches to the win state and calls GameFinish.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TerminalTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player") && PlayerController.curPlayer.isDead == false)
        {
            LevelManager.gameIsOver = true;
            PlayerController.curPlayer.inputBlock = true;

            LevelManager.Instance.maingameUI.SetActive(false);

            // The level id and the Finish position select which dialogue rows play before the
            // ending.
            List<StTalking> stTalking = LocalDataService.GetStTalkingsByMapIdAndPosition(LevelManager.Instance.MCurrentLevel, (int)TALKING_TRIGGER_POSITION_ENUM.Talking_Trigger_Position_Finish);

            if (stTalking != null && stTalking.Count > 0)
            {
                TalkingUIManager.OpenTalkingPanel(stTalking, () =>
                {
                    // 检测一下当前场景中是否存在飞机，有的话就播放结束动画
                    if (LevelManager.Instance.sceneManager.endingHelicopter)
                    {
                        // The coroutine runs on this trigger's MonoBehaviour, so it stops if this
                        // object is destroyed or deactivated.
                        StartCoroutine(LevelManager.Instance.sceneManager.endingHelicopter.EndingAnimation());
                    }
                    else
                    {
                        LevelManager.Instance.WaitTimeWin = 0.1f;
                        LevelManager.Instance.GameState = Game_State_Enum.S_Win;
                        PlayerController.curPlayer.GameFinish();
                    }
                });
            }
            else
            {
                if (LevelManager.Instance.sceneManager.endingHelicopter)
                {
                    StartCoroutine(LevelManager.Instance.sceneManager.endingHelicopter.EndingAnimation());
                }
                else
                {
                    LevelManager.Instance.WaitTimeWin = 0.1f;
                    LevelManager.Instance.GameState = Game_State_Enum.S_Win;
                    PlayerController.curPlayer.GameFinish();
                }
            }
        }
    }
}
