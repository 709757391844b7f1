using UnityEngine;

/// <summary>
/// Moves the background with the player's progress between the scene's left and right bounds for a
/// parallax effect.
/// </summary>
public class SceneBg : MonoBehaviour
{
    private float sceneDistance;
    private float curOffset;
    private float leftAirWallPosX;

    /// <summary>
    /// Must run before the first Update that passes its check; while sceneDistance is 0 the ratio
    /// below is not finite.
    /// </summary>
    public void Build()
    {
        sceneDistance = Mathf.Abs(LevelManager.Instance.sceneManager.leftBound.position.x - LevelManager.Instance.sceneManager.rightBound.position.x);
        leftAirWallPosX = LevelManager.Instance.sceneManager.leftBound.position.x;
    }

    void Update()
    {
        if(LevelManager.Instance && PlayerController.curPlayer)
        {
            curOffset = Mathf.Abs(PlayerController.curPlayer.transform.position.x - leftAirWallPosX);
            // Local x runs from 7 at the left bound to -3 at the right bound. Halfway across, the
            // ratio is 0.5 and x is 2.
            transform.localPosition = new Vector3(7 - 10 * (curOffset / sceneDistance), 1, 50);
        }
    }
}
