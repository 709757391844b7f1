/*
 * Marks one arena where the player must clear enemies before an air wall drops. Each instance
 * registers itself in LevelManager.forceBattleTriggers on Start, and the first one registered
 * makes its wall the scene's right bound. It attaches spawn trigger prefabs to the sibling markers
 * and passes its own list position, so spawned enemies land in its enemies list. When KillEnemy
 * empties that list, the trigger opens the wall, moves the right bound to the next arena's wall or
 * the scene's final wall, and destroys itself.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ForceBattleTrigger : MonoBehaviour
{
    public Transform airWall;
    /// <summary>
    /// Filled by the spawn triggers as enemies appear. It starts empty, so the wall only opens
    /// after at least one registered enemy has died.
    /// </summary>
    public List<Transform> enemies = new List<Transform>();

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        LevelManager.Instance.forceBattleTriggers.Add(this);
        // Only the first arena to register sets the bound here; later bounds are set in KillEnemy
        // as each arena clears.
        if (LevelManager.Instance.forceBattleTriggers.Count == 1)
        {
            LevelManager.Instance.sceneManager.rightBound = airWall;
        }
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            if (transform.parent.GetChild(i).name.Equals("EnemySpawn"))
            {
                GameObject enemySpawnTrigger = 
                    NGUITools.AddChild(transform.parent.GetChild(i).gameObject, 
                    Resources.Load<GameObject>("New/SceneObject/EnemySpawn"));
                // Count - 1 is this trigger's own index, valid because it was added just above.
                enemySpawnTrigger.GetComponent<EnemySpawnTrigger>().Build(LevelManager.Instance.forceBattleTriggers.Count - 1);
                enemySpawnTrigger.name = "EnemySpawn(Clone)";
            }
            
            if (transform.parent.GetChild(i).name.Equals("PowerfulEnemySpawn"))
            {
                GameObject powerfulEnemySpawnTrigger = 
                    NGUITools.AddChild(transform.parent.GetChild(i).gameObject, 
                        Resources.Load<GameObject>("New/SceneObject/PowerfulEnemySpawn"));
                powerfulEnemySpawnTrigger.GetComponent<PowerfulEnemySpawnTrigger>().Build(LevelManager.Instance.forceBattleTriggers.Count - 1);
                powerfulEnemySpawnTrigger.name = "PowerfulEnemySpawn(Clone)";
            }
            
            //EnemyLoopSpawn-20-20
            if (transform.parent.GetChild(i).name.StartsWith("EnemyLoopSpawn"))
            {
                // For the name "EnemyLoopSpawn-20-20", temp[1] "20" becomes the hp rate threshold
                // and temp[2] "20" the spawn count.
                string[] temp = transform.parent.GetChild(i).name.Split('-');
                GameObject enemyLoopSpawnTrigger = 
                    NGUITools.AddChild(transform.parent.GetChild(i).gameObject, 
                        Resources.Load<GameObject>("New/SceneObject/EnemyLoopSpawn"));
                enemyLoopSpawnTrigger.GetComponent<EnemyLoopSpawnTrigger>().Build(LevelManager.Instance.forceBattleTriggers.Count - 1, float.Parse(temp[1], CultureInfo.InvariantCulture), int.Parse(temp[2]));
                enemyLoopSpawnTrigger.name = "EnemyLoopSpawn(Clone)";
            }
        }
    }
    
    public void KillEnemy(Transform _enemy)
    {
        // Enemies not in the list, or already removed, are ignored, so a repeated kill report does
        // nothing.
        if (enemies.Contains(_enemy))
        {
            enemies.Remove(_enemy);
            if (enemies.Count == 0)
            {
                GameObject go = 
                    Instantiate(Resources.Load<GameObject>("New/Effect/InGame/Effect_AirWallDestroy"));
                go.transform.position = airWall.position;
                // forceBattleTriggerIndex advances by one per cleared arena, so the right bound
                // steps through arenas in registration order.
                LevelManager.Instance.forceBattleTriggerIndex++;
                if (LevelManager.Instance.forceBattleTriggerIndex < LevelManager.Instance.forceBattleTriggers.Count)
                {
                    LevelManager.Instance.sceneManager.rightBound = LevelManager.Instance.forceBattleTriggers[LevelManager.Instance.forceBattleTriggerIndex].airWall;
                }
                else
                {
                    LevelManager.Instance.sceneManager.rightBound = LevelManager.Instance.sceneManager.rightAirWall;
                }
                MainGameUIManager.Instance.ShowGOGOGO();
                Destroy(gameObject);
            }
        }
    }
}
