/*
 * Keeps a board under the player. Start tilts it to +5 degrees on map ids 17 and 23 and to -5
 * degrees elsewhere, with a yaw of 90. FixedUpdate copies only the player's x and keeps its own y
 * and z.
 */
using UnityEngine;

public class Skateboard : MonoBehaviour
{

    /// <summary>
    /// 踏板的位置
    /// </summary>
    [SerializeField] Transform board;

    void Start()
    {
        //17号图，23号图要求踏板倾角为5度
        board.localEulerAngles = (LevelManager.Instance.stMap.id == 17 || LevelManager.Instance.stMap.id == 23) ? new Vector3(5, 90, 0) : new Vector3(-5, 90, 0);
    }

    void FixedUpdate()
    {
        //踏板并不参与物理计算，x轴始终跟随玩家
        if (PlayerController.curPlayer != null)
        {
            transform.position = new Vector3(PlayerController.curPlayer.transform.position.x, transform.position.y, transform.position.z);
        }
    }
}
