/*
 * A charging effect that each frame snaps to the player's shoot point at index 5, using the
 * jumping point in any of the four jump states. It turns to the player's attack angle and returns
 * itself to the pool as soon as the player stops attacking.
 */
using UnityEngine;

public class BulletCharge : MonoBehaviour {

	void Update () {

        // step 1:子弹位置移动；
        if (PlayerController.curPlayer.stateInfo.IsName(PlayerController.curPlayer.JumpStartState) || PlayerController.curPlayer.stateInfo.IsName(PlayerController.curPlayer.JumpLoopState) || PlayerController.curPlayer.stateInfo.IsName(PlayerController.curPlayer.JumpFallState) || PlayerController.curPlayer.stateInfo.IsName(PlayerController.curPlayer.DoubleJumpState))
        {
            transform.position = PlayerController.curPlayer.jumpingShootPos[5].position;
        }
        else
        {
            transform.position = PlayerController.curPlayer.normalShootPos[5].position;
        }

        transform.eulerAngles = Vector3.forward * PlayerController.curPlayer.attackAngle;

        // step 2:没有按键时销毁自己
        if (!PlayerController.curPlayer.isAttacking)
        {
            if (PlayerController.playerSpawnPool)
            {
                PlayerController.playerSpawnPool.Despawn(transform);
            }
        }

    }
}
