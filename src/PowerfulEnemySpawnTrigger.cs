/*
 * Spawns a boss-like enemy from its first sibling when the player first enters the trigger, and
 * prepares extra enemies to be spawned later. Sibling names hold fields split by '_': [0] the pool
 * prefab name, [1] the special AI number, [2] the AI type number, and for the extra enemies [3] an
 * hp threshold. The spawned enemy is flagged as powerful, given a reference to this trigger, and
 * added to a force battle trigger when index is not -1. SpawnEnemyChild then spawns each threshold
 * group at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerfulEnemySpawnTrigger : SceneObjectScriptableBase
{
    [SerializeField]
    private BoxCollider trigger;
    /// <summary>
    /// The extra enemy markers, grouped by the hp threshold taken from their names.
    /// </summary>
    private Dictionary<int, List<Transform>> enemyChilds = new Dictionary<int, List<Transform>>();
    [SerializeField]
    private float spawnCDTime = 0.1f;
    /// <summary>
    /// -1 means the enemy is not registered with any force battle trigger.
    /// </summary>
    [SerializeField]
    private int index = -1;

    public void Build(int _index)
    {
        index = _index;
    }

	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag.Equals("Player"))
		{
            SpawnPowerfulEnemy();
			// The trigger is disabled after the first entry, so the spawn happens only once.
			trigger.enabled = false;
		}
	}

    private void SpawnPowerfulEnemy()
    {
        string[] temp = this.transform.parent.GetChild(0).name.Split('_');
        Transform enemy = LevelManager.Instance.enemySpawnPool.Spawn(temp[0]);

        enemy.position = this.transform.parent.GetChild(0).position;
        EnemyControll ec = enemy.GetComponent<EnemyControll>();
        // Flying enemies also get the first child of their marker as their spawn point.
        if (int.Parse(temp[1]) == (int)Enemy_Speical_AI.Fly)
        {
            ec.SetSpawnPoint(this.transform.parent.GetChild(0).GetChild(0));
        }
        ec.Init((Enemy_Speical_AI)int.Parse(temp[1]), (Enemy_Speical_AI_Type)int.Parse(temp[2]));

        ec.isPowerfulEnemy = true;
        ec.powerfulEnemySpawnTrigger = this;
        if (index != -1)
        {
            LevelManager.Instance.forceBattleTriggers[index].enemies.Add(enemy);
        }

        // Starts at 1 and stops before the last sibling, so the first sibling and the last sibling
        // are never grouped.
        for (int i = 1; i < this.transform.parent.childCount - 1; i++)
        {
            string enemyName = this.transform.parent.GetChild(i).name;
            int spawnHp = int.Parse(enemyName.Split('_')[3]);
            if (!enemyChilds.ContainsKey(spawnHp))
            {
                enemyChilds[spawnHp] = new List<Transform>();
            }
            enemyChilds[spawnHp].Add(this.transform.parent.GetChild(i));
        }
    }

    /// <summary>
    /// Collects every non-empty group whose key is at least hprate and clears it, so a group is
    /// never spawned twice. For example, with groups 50 and 20, a call with 30 spawns only group
    /// 50, and a later call with 10 spawns only group 20.
    /// </summary>
    public IEnumerator SpawnEnemyChild(float hprate)
    {
        List<Transform> enemies = new List<Transform>();

        foreach (KeyValuePair<int,List<Transform>> pair in enemyChilds)
        {
            if(pair.Key >= hprate && pair.Value.Count != 0)
            {
                for(int i =0;i<pair.Value.Count;i++)
                {
                    enemies.Add(pair.Value[i]);
                }
                pair.Value.Clear();
            }
        }

        for(int i =0;i<enemies.Count;i++)
        {
            string[] temp = enemies[i].name.Split('_');
            Transform enemy = LevelManager.Instance.enemySpawnPool.Spawn(temp[0]);
            enemy.position = enemies[i].position;
            
            EnemyControll ec = enemy.GetComponent<EnemyControll>();
            if (int.Parse(temp[1]) == (int)Enemy_Speical_AI.Fly)
            {
                ec.SetSpawnPoint(enemies[i].GetChild(0));
            }
            ec.Init((Enemy_Speical_AI)int.Parse(temp[1]), (Enemy_Speical_AI_Type)int.Parse(temp[2]));
            // Enemies come out spawnCDTime seconds apart, not all in one frame.
            yield return new WaitForSeconds(spawnCDTime);
        }
    }
}
