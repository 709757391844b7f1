/*
 * Flies a helicopter object for the level's opening and ending, using one TweenPosition and one
 * Animator. BuildOpenning flies it horizontally, at its current height, to the scene manager's
 * start point and sets the animator to idle when the tween finishes. BuildEnding only sets up a
 * 2-second tween 15 units to the right, and the end of that tween declares the game won. The tween
 * starts only when OnStart calls PlayForward, so BuildEnding must run first for the ending flight.
 */
using UnityEngine;
using System.Collections;

public class Helicopter : MonoBehaviour
{
    public Animator animator;
    public TweenPosition tp;
    public Transform landPoint;

    public void BuildOpenning()
    {
        tp.from = this.transform.position;
        // The z is forced to 0, so the helicopter flies in the gameplay plane whatever its current
        // depth.
        tp.to = new Vector3(LevelManager.Instance.sceneManager.startPoint.position.x, this.transform.position.y, 0);
        tp.ResetToBeginning();
        tp.AddOnFinished(new EventDelegate(delegate ()
        {
            animator.SetTrigger("idle");
        }));
        tp.PlayForward();
        animator.SetTrigger("move");
        GameAudioManager.PlayBGM("helicopter");
    }
    public void BuildEnding()
    {
        tp.from = this.transform.position;
        tp.to = this.transform.position + Vector3.right * 15f;
        tp.duration = 2f;
        tp.ResetToBeginning();
        // This step only registers the win callback; nothing moves until OnStart plays the tween.
        tp.AddOnFinished(new EventDelegate(delegate ()
        {
            LevelManager.gameIsOver = true;
            LevelManager.Instance.WaitTimeWin = 0.1f;
            LevelManager.Instance.GameState = Game_State_Enum.S_Win;
            PlayerController.curPlayer.GameFinish();
        }));
    }
    public IEnumerator EndingAnimation()
    {
        PlayerController.curPlayer.EndingJump();
        yield return new WaitForSeconds(0.35f);
        PlayerController.curPlayer.gameObject.SetActive(false);
        animator.SetTrigger("move");
        GameAudioManager.PlayBGM("helicopter");
    }
    public void OnStart()
    {
        tp.PlayForward();
    }

    public void OnStop()
    {
        PlayerController.curPlayer.transform.parent = null;
        // The player is detached from its parent first, so it stays put when that parent moves,
        // then placed half a unit below landPoint.
        PlayerController.curPlayer.transform.position = landPoint.position - Vector3.up * 0.5f;
    }
}
