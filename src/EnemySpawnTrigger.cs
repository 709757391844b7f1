/*
 * Spawns every enemy marker under its parent, one every spawnCDTime seconds, the first time the
 * player enters its box. Each spawn is registered with the force battle given by Build unless
 * index is -1. Marker names split on '_' into pool key, AI value and AI type value.
 */
using System.Collections;
using UnityEngine;

public class EnemySpawnTrigger : SceneObjectScriptableBase
{
    [SerializeField] private BoxCollider trigger;
    
    [SerializeField] private float spawnCDTime = 0.1f;

    [SerializeField] private int index = -1;

    public void Build(int _index)
    {
        index = _index;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            StartCoroutine(SpawnEnemy());
            trigger.enabled = false;
        }
    }

    private IEnumerator SpawnEnemy()
    {
        // childCount - 1 skips the last child, which is where this trigger sits after being added
        // to the marker group; any other layout spawns from the wrong children.
        int enemyCount = transform.parent.childCount - 1;
        for (int i = 0; i < enemyCount; i++)
        {
            string[] temp = transform.parent.GetChild(i).name.Split('_');
            Transform enemy = LevelManager.Instance.enemySpawnPool.Spawn(temp[0]);
            enemy.position = transform.parent.GetChild(i).position;
            EnemyControll ec = enemy.GetComponent<EnemyControll>();
            if (int.Parse(temp[1]) == (int) Enemy_Speical_AI.Fly)
            {
                ec.SetSpawnPoint(transform.parent.GetChild(i).GetChild(0));
            }

            ec.Init((Enemy_Speical_AI) int.Parse(temp[1]), (Enemy_Speical_AI_Type) int.Parse(temp[2]));
            if (index != -1)
            {
                LevelManager.Instance.forceBattleTriggers[index].enemies.Add(enemy);
            }
            
            // The wait also runs after the last enemy, which only delays the end of the coroutine.
            yield return new WaitForSeconds(spawnCDTime);
        }
    }
}
