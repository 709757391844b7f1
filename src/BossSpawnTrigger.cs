/*
 * Stages a boss fight when the player enters a box trigger. Build reads a phase number and a side
 * from text properties. On player contact the trigger runs SpawnBoss, starts the SpawnEnemy
 * coroutine and disables its collider so it fires once. SpawnBoss walks the named children of the
 * scene's boss root, adds wall prefabs under the wall markers and asks the player camera to move.
 * The boss itself is created in the camera callback, at the position taken from the "BossPos"
 * marker. SpawnEnemy, after a delay, spawns one pooled enemy per marker, one per second, and keeps
 * them in enemyList.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossSpawnTrigger : SceneObjectScriptableBase
{
    [SerializeField]
    private BoxCollider trigger;

    /// <summary>
    /// Parsed from the first property and cast to Boss_Phase_Enum when the boss is created;
    /// int.Parse throws on non-integer text.
    /// </summary>
    private int phase;
    private Boss_Direction_Enum direction;

    [SerializeField]
    private List<Transform> enemyList = new List<Transform>();

    // L,R
    public override void Build(params string[] properties)
    {
        phase = int.Parse(properties[0]);
        // "L" gives -1, "R" gives 1 and any other text gives 0 before the cast, so properties
        // needs at least two entries.
        direction = (Boss_Direction_Enum)(properties[1].Equals("L") ? -1 : (properties[1].Equals("R") ? 1 : 0));
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            SpawnBoss();
            StartCoroutine(SpawnEnemy());
            // Turning the collider off stops later entries from spawning the boss and enemies a
            // second time.
            trigger.enabled = false;
        }
    }

    public void SpawnBoss()
    {
        //播放背景音乐
        GameAudioManager.bgm = GameAudioManager.PlayLoopBGM("bgm_boss");
        //开启左右进墙
        LevelManager.Instance.sceneManager.leftAirWall.gameObject.SetActive(false);
        LevelManager.Instance.sceneManager.rightAirWall.gameObject.SetActive(false);

        // GetComponentsInChildren returns bossRoot itself plus its active descendants, so the
        // switch below sees every marker by name.
        Transform[] wallPoints = LevelManager.Instance.sceneManager.bossRoot.GetComponentsInChildren<Transform>();
        // Stays Vector3.zero if no child is named "BossPos".
        Vector3 bossPos = Vector3.zero;
        foreach (Transform wallPoint in wallPoints)
        {
            switch (wallPoint.name)
            {
                case "BossPos":
                    bossPos = wallPoint.position;
                    break;
                case "LeftBossAirWall":
                case "RightBossAirWall":
                    NGUITools.AddChild(wallPoint.gameObject, Resources.Load<GameObject>("New/SceneObject/AirWall"));  //左右boss区墙
                    break;
                case "TopAirWall":
                    NGUITools.AddChild(wallPoint.gameObject, Resources.Load<GameObject>("New/SceneObject/TopAirWall"));
                    break;
                case "CameraPos":
                    // The lambda captures the bossPos variable, not its current value, so it reads
                    // whatever the loop has left there when the callback runs.
                    PlayerController.curPlayer.CameraMoveToBossPosAnim(() =>
                    {
                        LevelManager.Instance.CreateBoss((Boss_Type_Enum)LevelManager.Instance.stMap.bossID, (Boss_Phase_Enum)phase, direction, bossPos);
                        MainGameUIManager.Instance.UpdateBossHp();
                    }); //镜头切换到boss区域
                    break;
            }

        }
    }

    public IEnumerator SpawnEnemy()
    {
        // The first enemy appears four seconds after the trigger fires.
        yield return new WaitForSeconds(4f);

        // Markers are the children of a sibling named "Enemies"; without that object nothing
        // spawns.
        Transform enemyRoot = transform.parent.Find("Enemies");
        if (enemyRoot)
        {
            for (int i = 0; i < enemyRoot.childCount; i++)
            {
                // Marker names are underscore-separated: part 0 is the pool entry to spawn, and
                // parts 1 and 2 are integers. For "X_1_0", entry "X" is spawned and Init receives
                // (Enemy_Speical_AI)1 and (Enemy_Speical_AI_Type)0.
                Transform enemy = LevelManager.Instance.enemySpawnPool.Spawn(enemyRoot.GetChild(i).name.Split('_')[0]);
                enemy.position = enemyRoot.GetChild(i).position;
                // The Fly AI needs a spawn point from the marker's first child, so that child must
                // exist.
                if (int.Parse(enemyRoot.GetChild(i).name.Split('_')[1]) == (int)Enemy_Speical_AI.Fly)    //是否拖拽
                {
                    enemy.GetComponent<EnemyControll>().SetSpawnPoint(enemyRoot.GetChild(i).GetChild(0));
                }

                enemy.GetComponent<EnemyControll>().Init((Enemy_Speical_AI)int.Parse(enemyRoot.GetChild(i).name.Split('_')[1]), (Enemy_Speical_AI_Type)int.Parse(enemyRoot.GetChild(i).name.Split('_')[2]));

                EnemyGroundAI groundAI = enemy.GetComponent<EnemyGroundAI>();
                if (groundAI)
                {
                    // The warning range along x is multiplied tenfold on the component's data, so
                    // 3 becomes 30.
                    groundAI.m_EnemyAIData.Data.WarningDistanceX *= 10f;
                }
                EnemyAirAI flyAI = enemy.GetComponent<EnemyAirAI>();
                if (flyAI)
                {
                    flyAI.m_EnemyAIData.Data.WarningDistanceX *= 10f;
                }

                enemyList.Add(enemy);

                // Spacing between spawns is one second, so six markers take about nine seconds in
                // all.
                yield return new WaitForSeconds(1f);
            }
        }
    }

}
