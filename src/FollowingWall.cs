/*
 * Keeps a wall trailing the player in the horizontal game types. The wall's y always matches the
 * player's, and its x moves right only when the player gets xOffset or more ahead, so Update never
 * moves it left. followEnable is a fixed switch, while EnableFollowing and DisableFollowing toggle
 * needFollow and the collider.
 */
using UnityEngine;

public class FollowingWall : MonoBehaviour
{
    public BoxCollider curCollider;
    [SerializeField] private bool followEnable;

    [SerializeField] private bool needFollow;
    [SerializeField] private float xOffset;

    private float x;

    private void Start()
    {
        curCollider = GetComponent<BoxCollider>();
    }

    private void Update()
    {
        if (LevelManager.Instance.GameType == Game_Type_Enum.Vertical || LevelManager.Instance.GameType == Game_Type_Enum.VerticalBoss)
            return;
        
        if (!needFollow || !followEnable)
        {
            return;
        }

        // Example: wall at x 0 with xOffset 5. A player at 8 moves the wall to 3, and a player at
        // 2 or at -3 leaves it at 0.
        x = (PlayerController.curPlayer.transform.position.x >= transform.position.x)
            ? (Mathf.Abs(PlayerController.curPlayer.transform.position.x - transform.position.x) < xOffset)
                ? transform.position.x
                : PlayerController.curPlayer.transform.position.x - xOffset
            : transform.position.x;

        transform.position = new Vector3(x, PlayerController.curPlayer.transform.position.y, transform.position.z);
    }

    public void EnableFollowing()
    {
        curCollider.enabled = true;
        needFollow = true;
    }

    public void DisableFollowing()
    {
        curCollider.enabled = false;
        needFollow = false;
    }

    public void RePosition()
    {
        if (!followEnable)
            return;
        if(LevelManager.Instance.GameType == Game_Type_Enum.ForceMoving || LevelManager.Instance.GameType == Game_Type_Enum.Vertical || LevelManager.Instance.GameType == Game_Type_Enum.VerticalBoss)
            return;
        // Unlike Update, this snaps x to the player's x minus xOffset in either direction and
        // ignores needFollow.
        transform.position = new Vector3(PlayerController.curPlayer.transform.position.x - xOffset, PlayerController.curPlayer.transform.position.y, transform.position.z);
    }
}
