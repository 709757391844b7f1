/*
 * Spawns a chain of enemies one at a time after the player enters a trigger box. Build collects
 * sibling marker transforms. The first spawn happens on entry. Each later spawn happens only when
 * SpawnEnemy(hprate, lastEc) is called with a reported hp rate at or below the threshold. Markers
 * are used round-robin and enemycount caps the total. When index is not -1, each spawn is also
 * added to that force battle's enemy list, so its death counts toward opening the air wall.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class EnemyLoopSpawnTrigger : SceneObjectScriptableBase
{
    [SerializeField] private BoxCollider trigger;

    /// <summary>
    /// -1 means the trigger is not tied to a force battle; Build(params) always passes -1.
    /// </summary>
    [SerializeField] private int index = -1;

    /// <summary>
    /// Threshold compared with the hp rate passed to SpawnEnemy(hprate, lastEc); the next enemy
    /// spawns only when that rate is at or below this value.
    /// </summary>
    [SerializeField] private float hprate = -1;

    /// <summary>
    /// Remaining spawns, counting the one made on entry.
    /// </summary>
    [SerializeField] private int enemycount = -1;

    private Transform powerfulEnemy;
    [SerializeField] private List<Transform> enemyList = new List<Transform>();
    /// <summary>
    /// Position in enemyList of the next marker to use; it wraps to 0 after the last marker.
    /// </summary>
    private int enemyIndex = 0;
    
    public override void Build(params string[] properties)
    {
        Build(-1, float.Parse(properties[0], CultureInfo.InvariantCulture), int.Parse(properties[1]));
    }

    public void Build(int _index, float hprate, int enemycount)
    {
        this.index = _index;
        this.hprate = hprate;
        this.enemycount = enemycount;
        // Siblings whose names start with "Enemy" (except this object) become markers. A name
        // starting with "PowerfulEnemy" sets the powerful spawn, and the last such sibling wins.
        // Calling Build twice appends the markers again.
        for (var i = 0; i < transform.parent.childCount; i++)
        {
            if (transform.parent.GetChild(i).name.StartsWith("Enemy") &&
                transform.parent.GetChild(i) != this.transform)
            {
                enemyList.Add(transform.parent.GetChild(i));
            }
            
            if (transform.parent.GetChild(i).name.StartsWith("PowerfulEnemy"))
            {
                this.powerfulEnemy = transform.parent.GetChild(i);
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            SpawnEnemy();
            StartCoroutine(SpawnPowerfulEnemy());
            // Disabling the box stops a second entry from starting a second chain.
            trigger.enabled = false;
        }
    }

    private IEnumerator SpawnPowerfulEnemy()
    {
        if (powerfulEnemy)
        {
            string[] temp = powerfulEnemy.name.Split('_');
            // Marker names split on '_'. temp[3] is the delay in seconds before the powerful enemy
            // appears, and temp[0] has its first eight characters dropped to get the pool key.
            yield return new WaitForSeconds(float.Parse(temp[3], CultureInfo.InvariantCulture));
            Transform enemy = LevelManager.Instance.enemySpawnPool.Spawn(temp[0].Substring(8));
            enemy.position = powerfulEnemy.position;
            EnemyControll ec = enemy.GetComponent<EnemyControll>();
            // Fly enemies take their marker's first child as spawn point, so a Fly marker needs at
            // least one child.
            if (int.Parse(temp[1]) == (int) Enemy_Speical_AI.Fly)
            {
                ec.SetSpawnPoint(powerfulEnemy.GetChild(0));
            }

            ec.Init((Enemy_Speical_AI) int.Parse(temp[1]), (Enemy_Speical_AI_Type) int.Parse(temp[2]));
            if (index != -1)
            {
                LevelManager.Instance.forceBattleTriggers[index].enemies.Add(enemy);
            }
        }
    }

    private void SpawnEnemy()
    {
        // Runs without checking enemycount, so the entry spawn always happens; an empty enemyList
        // throws here. A marker named Foo_3_1 spawns pool key Foo with AI value 3 and type value
        // 1.
        string[] temp = enemyList[enemyIndex].name.Split('_');
        Transform enemy = LevelManager.Instance.enemySpawnPool.Spawn(temp[0]);
        enemy.position = enemyList[enemyIndex].position;
        EnemyControll ec = enemy.GetComponent<EnemyControll>();
        if (int.Parse(temp[1]) == (int) Enemy_Speical_AI.Fly)
        {
            ec.SetSpawnPoint(enemyList[enemyIndex].GetChild(0));
        }

        ec.Init((Enemy_Speical_AI) int.Parse(temp[1]), (Enemy_Speical_AI_Type) int.Parse(temp[2]));
        // Marking the enemy as a loop enemy and linking it back here is what lets it report its hp
        // rate to the public overload.
        ec.isLoopEnemy = true;
        ec.enemyLoopSpawnTrigger = this;
        if (index != -1)
        {
            LevelManager.Instance.forceBattleTriggers[index].enemies.Add(enemy);
        }

        enemyIndex++;
        if (enemyIndex >= enemyList.Count)
        {
            enemyIndex = 0;
        }

        enemycount--;
    }

    /// <summary>
    /// Example: with enemycount 3 left and hprate 20, a call with 25 returns, while a call with 15
    /// spawns the next marker and leaves 2.
    /// </summary>
    public void SpawnEnemy(float hprate, EnemyControll lastEc)
    {
        if (enemycount <= 0)
        {
            return;
        }

        if (hprate > this.hprate)
        {
            return;
        }

        // The reporting enemy is unlinked first, so it cannot start another spawn on a later
        // report; only the newest enemy drives the chain.
        lastEc.isLoopEnemy = false;
        lastEc.enemyLoopSpawnTrigger = null;
        string[] temp = enemyList[enemyIndex].name.Split('_');
        Transform enemy = LevelManager.Instance.enemySpawnPool.Spawn(temp[0]);
        enemy.position = enemyList[enemyIndex].position;
        EnemyControll ec = enemy.GetComponent<EnemyControll>();
        if (int.Parse(temp[1]) == (int) Enemy_Speical_AI.Fly)
        {
            ec.SetSpawnPoint(enemyList[enemyIndex].GetChild(0));
        }

        ec.Init((Enemy_Speical_AI) int.Parse(temp[1]), (Enemy_Speical_AI_Type) int.Parse(temp[2]));
        ec.isLoopEnemy = true;
        ec.enemyLoopSpawnTrigger = this;
        if (index != -1)
        {
            LevelManager.Instance.forceBattleTriggers[index].enemies.Add(enemy);
        }

        enemyIndex++;
        if (enemyIndex >= enemyList.Count)
        {
            enemyIndex = 0;
        }
        
        enemycount--;
    }
}
