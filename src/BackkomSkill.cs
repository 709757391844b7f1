/*
 * Runs a skill effect. It first sets a part's local position from the player's facing. After 0.6
 * seconds it spawns one pooled bullet per child of a root transform, copies that child's placement
 * onto it and calls Build. Each frame it also moves every live, active transform in a serialized
 * list along a world direction.
 */
using UnityEngine;
using System.Collections;

public class BackkomSkill: MonoBehaviour
{
    [SerializeField]
    private Transform bulletPart1;
	[SerializeField]
	private Transform bulletRoot;
	[SerializeField]
	private System.Collections.Generic.List<Transform> bulletList;

    [SerializeField]
    private float moveSpeed = 1.5f;

    [SerializeField]
    private Vector3 dir = Vector3.up;

    IEnumerator Start()
    {
        // Only the sign of x follows facing: 0.21 when facing left, -0.21 otherwise.
        bulletPart1.localPosition = PlayerController.curPlayer.curDirection == PlayerDirection.left ? new Vector3(0.21f, 1.048f, -0.226f) : new Vector3(-0.21f, 1.048f, -0.226f);
        yield return new WaitForSeconds(0.6f);
		for (int index = 0; index < bulletRoot.childCount; index++) {
			Transform bullet = PlayerController.playerSpawnPool.Spawn ("BackkomSkillBullet");
			bullet.transform.localPosition = this.bulletRoot.GetChild (index).position;
			bullet.transform.localEulerAngles = this.bulletRoot.GetChild (index).localEulerAngles;
			bullet.transform.localScale = this.bulletRoot.GetChild (index).localScale;
			bullet.GetComponent<BackkomSkillBullet> ().Build ();
		}
    }

	private void Update()
	{
		foreach (Transform bullet in bulletList)
		{
            if (bullet && bullet.gameObject.activeSelf)
            {
                bullet.Translate(dir * Time.deltaTime * moveSpeed, Space.World);
            }
				
		}
	}
}
