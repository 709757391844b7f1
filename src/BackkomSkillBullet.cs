/*
 * Drives one pooled skill bullet. Build either arms it for a current player named Backkom or
 * returns it to the pool. Update then holds it for a random delay and moves it along its negative
 * up axis, and any hit from a downward raycast goes to TouchWallOrTerrain. The bullet explodes
 * when it meets terrain near the height it started from, when it hits a wall, or when despawnTime
 * runs out.
 */
using UnityEngine;

public class BackkomSkillBullet : PlayerSkillBulletBase
{
    /// <summary>
    /// Random wait of 0 to 1 second before the bullet starts moving, counted from startTime.
    /// </summary>
    private float delayTime = 0;
    private bool isStandBy = false;
    /// <summary>
    /// The player's world y at Build time; a terrain hit counts only within one unit of it, so a
    /// start of 2.0 explodes at 2.8 but not at 3.5.
    /// </summary>
    private float tempY;

	public override void Build()
	{
		if (PlayerController.curPlayer != null &&  PlayerController.curPlayer.name.Equals ("Backkom")) 
		{
            playerName = PlayerController.curPlayer.name;
            tempExplosionName = PlayerController.curPlayer.skillBulletExplosionName;
            tempY = PlayerController.curPlayer.transform.position.y;
            isStandBy = false;
			transform.localEulerAngles = Vector3.right * Random.Range (-2f, 2f);
			delayTime = Random.Range(0f, 1f);
			startTime = Time.time;
        }
        else
		{
			if (PlayerController.playerSpawnPool.IsSpawned (this.transform))
				PlayerController.playerSpawnPool.Despawn (this.transform);
		}
	}

    protected override void Update()
    {
        if(Time.time - startTime >= delayTime && !isStandBy)
        {
            // Resetting startTime here makes despawnTime count from release, not from Build.
            startTime = Time.time;
            isStandBy = true;
        }
        if(isStandBy)
        {
            transform.Translate(-transform.up * Time.deltaTime * bulletSpeed, Space.World);
            if (Physics.Raycast(transform.position, Vector3.down, out castHit, distance, layerMask.value))
            {
                TouchWallOrTerrain(castHit.collider.gameObject);
            }
            if (Time.time - startTime >= despawnTime)
            {
                ShowExplosionAndDestory();
            }
        }
    }

    protected override void TouchWallOrTerrain(GameObject go)
    {
        if(go.tag.Equals("Terrain")|| LayerMask.LayerToName(go.layer).Equals("Terrain"))
        {
            if(Mathf.Abs(transform.position.y- tempY)<=1)
            ShowExplosionAndDestory();
        }else
        if (go.tag.Equals("Wall"))
        {
            ITakeDamage enemy = go.GetComponent<ITakeDamage>();
            if (enemy != null)
            {
                bool isCrit = false;
                float realDamage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_skill, 0, 0, out isCrit);
                enemy.TakeDamage(realDamage, isCrit == true ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_skill);
            }
            ShowExplosionAndDestory();
        }
    }

    protected override void OnTriggerEnter(Collider collider)
    {
        base.OnTriggerEnter(collider);
       
    }
}
