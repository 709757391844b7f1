/*
 * When enabled while the player spawn pool exists, waits 0.45 seconds, then moves under that pool
 * and resets its local scale to one.
 */
using UnityEngine;
using System.Collections;

public class PlayerFireEffect : MonoBehaviour
{

    private void OnEnable()
    {
        if (PlayerController.playerSpawnPool)
        {
            StartCoroutine(ReParent());
        }

    }

    IEnumerator ReParent()
    {
        yield return new WaitForSeconds(0.45f);
        transform.parent = PlayerController.playerSpawnPool.transform;
        transform.localScale = Vector3.one;
    }

}
