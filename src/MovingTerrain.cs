/*
 * Scrolls a row of child blocks continuously and moves blocks that have gone past to the far end,
 * like a conveyor. Each frame after the level begins, the object moves by movingSpeed; each time
 * it passes another block width, the next child in round-robin order is placed one step further
 * along. GetSecondRoadPositionY reports the height of the child that the next recycle step would
 * move.
 */
using UnityEngine;

public class MovingTerrain : MonoBehaviour
{
    private enum Direction
    {
        Nothing = 0,
        Left = 1,
        Right = 2
    }

    [SerializeField]
    private float movingWidth;	//一个砖块的长度
    [SerializeField]
    private float movingHeight;	//一个砖块的高度
    [SerializeField]
    private int index;
    [SerializeField]
    private int movingIndex;	//移动次数
    [SerializeField]
    private int movingObjectIndex;	//回收位移索引
    [SerializeField]
    private float movingSpeed;
    [SerializeField]
    private Direction direction;

    void Update()
    {
        if (!LevelManager.gameIsBegin) return;
        Moving();
    }

    private void Moving()
    {
        // Translate always uses Vector3.left, so the sign of movingSpeed decides which way the
        // terrain actually travels.
        transform.Translate(Vector3.left * movingSpeed * Time.deltaTime);
        if (direction == Direction.Left)
        {
            // The threshold grows with movingIndex. With width 2 the steps come at x = -2, -4, -6,
            // and each one moves one child to (movingObjectIndex × width, movingObjectIndex ×
            // height).
            if (transform.position.x <= -movingWidth * movingIndex)
            {
                movingIndex++;
                movingObjectIndex++;

                // index wraps to 0 after the last child, so children are recycled in a fixed
                // cycle.
                index = index == transform.childCount ? 0 : index;
                transform.GetChild(index).localPosition = new Vector3(movingObjectIndex * movingWidth, movingObjectIndex * movingHeight, 0);
                index++;
            }
        }
        else
        {
            if (transform.position.x >= movingWidth * movingIndex)
            {
                movingIndex++;
                movingObjectIndex++;

                index = index == transform.childCount ? 0 : index;
                transform.GetChild(index).localPosition = new Vector3(movingObjectIndex * -movingWidth, movingObjectIndex * movingHeight, 0);
                index++;
            }
        }
    }

    public float GetSecondRoadPositionY()
    {
    	// Uses the same wrap as Moving, so the result is the child that will be moved next.
    	int childIndex = index == transform.childCount ? 0 : index;
        return transform.GetChild(childIndex).localPosition.y;
    }
}
