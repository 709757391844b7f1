/*
 * Drives a wave-based battle. On Start it registers itself with LevelManager, gathers every "Wave"
 * object under its parent along with their enemy markers, waits two seconds and spawns the first
 * wave. Each wave spawns its markers in order, cdTime seconds apart. The next wave starts only
 * from KillEnemy, once every counted enemy of the current wave is dead. After the last wave, the
 * next call to SpawnEnemy declares the level won.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ForceMovingBattlerTrigger : MonoBehaviour
{
    private bool isForceBattle = false;

    /// <summary>
    /// Index of the wave to spawn next; it moves past a wave only once all of that wave's enemies
    /// are out.
    /// </summary>
    private int index;

    /// <summary>
    /// Enemies of the current wave still to be spawned; KillEnemy waits until this is 0.
    /// </summary>
    private int count;
    
    [SerializeField] private List<Transform> waves = new List<Transform>();

    /// <summary>
    /// One list of marker transforms per wave, in the same order as waves.
    /// </summary>
    [SerializeField] private List<List<Transform>> enemies = new List<List<Transform>>();

    [SerializeField] private List<int> enemyCounts = new List<int>();

    /// <summary>
    /// Spawned enemies of the current wave that must die before the next wave; markers whose second
    /// name segment is "5" are left out.
    /// </summary>
    public List<Transform> needKilledEnemyList = new List<Transform>();

    [SerializeField] private List<Transform> enemyList = new List<Transform>();

    private IEnumerator Start()
    {
        LevelManager.Instance.forceMovingBattlerTrigger = this;
        Init();
        yield return new WaitForSeconds(2.0f);
        BuildForceBattle();
    }

    private void Init()
    {
        // GetComponentsInChildren also returns the parent and deeper descendants, so any of them
        // with "Wave" in its name becomes a wave, in hierarchy order.
        Transform[] temp = transform.parent.GetComponentsInChildren<Transform>();
        waves = new List<Transform>();
        foreach (Transform tempTransform in temp)
        {
            if (tempTransform.name.Contains("Wave"))
            {
                waves.Add(tempTransform);
            }
        }

        for (int i = 0; i < waves.Count; i++)
        {
            enemies.Add(new List<Transform>());
            int needKilledCount = 0;
            for (int j = 0; j < waves[i].childCount; j++)
            {
                enemies[i].Add(waves[i].GetChild(j));
                // Marker names split on '_' into pool key, AI value and AI type value; this
                // per-wave count skips AI value "5".
                if (!waves[i].GetChild(j).name.Split('_')[1].Equals("5"))
                {
                    needKilledCount++;
                }
            }
            enemyCounts.Add(needKilledCount);
        }

        isForceBattle = false;
        index = 0;
    }

    private void BuildForceBattle()
    {
        isForceBattle = true;
        needKilledEnemyList = new List<Transform>();
        enemyList = new List<Transform>();
        StartCoroutine(SpawnEnemy());
    }

    private IEnumerator SpawnEnemy()
    {
        // Reached from KillEnemy after the last wave's kills, because index was already advanced
        // past the end.
        if (index >= waves.Count)
        {
            LevelManager.Instance.forceMovingBattlerTrigger = null;
            isForceBattle = false;
            Debug.Log("Victory");
            LevelManager.gameIsOver = true;
            LevelManager.Instance.WaitTimeWin = 0.1f;
            LevelManager.Instance.GameState = Game_State_Enum.S_Win;
            PlayerController.curPlayer.GameFinish();
            Destroy(gameObject);
            yield break;
        }

        yield return new WaitForSeconds(1.5f);    
        // The wave's name carries the spawn gap after a '-'; for example, a wave named "Wave1-0.5"
        // spawns its enemies 0.5 s apart.
        float cdTime = float.Parse(waves[index].name.Split('-')[1], CultureInfo.InvariantCulture);
        count = waves[index].childCount;
        int temp = 0;
        enemyList = new List<Transform>();
        while (count > 0)
        {
            Transform enemy = LevelManager.Instance.enemySpawnPool.Spawn(enemies[index][temp].name.Split('_')[0]);
            enemy.position = enemies[index][temp].position;
            if (int.Parse(enemies[index][temp].name.Split('_')[1]) == (int) Enemy_Speical_AI.Fly)
            {
                enemy.GetComponent<EnemyControll>().SetSpawnPoint(enemies[index][temp].GetChild(0));
            }
            enemy.GetComponent<EnemyControll>().Init((Enemy_Speical_AI) int.Parse(enemies[index][temp].name.Split('_')[1]), 
                        (Enemy_Speical_AI_Type) int.Parse(enemies[index][temp].name.Split('_')[2]));

            EnemyGroundAI groundAI = enemy.GetComponent<EnemyGroundAI>();
            if (groundAI)
            {
                // Enemies in this mode get ten times their warning distance on x.
                groundAI.m_EnemyAIData.Data.WarningDistanceX *= 10f;
            }
            
            EnemyAirAI flyAI = enemy.GetComponent<EnemyAirAI>();
            if (flyAI)
            {
                flyAI.m_EnemyAIData.Data.WarningDistanceX *= 10f;
            }
                         
            if (!enemies[index][temp].name.Split('_')[1].Equals("5"))
            {
                needKilledEnemyList.Add(enemy);
            }

            enemyList.Add(enemy);
            count--;
            temp++;
            // No wait after the wave's last enemy, so the index below moves on before a kill can
            // start the next wave.
            if (count > 0)
            {
                yield return new WaitForSeconds(cdTime);
            }
        }

        index++;
    }

    public void KillEnemy(Transform _enemy)
    {
        if (needKilledEnemyList.Contains(_enemy))
        {
            needKilledEnemyList.Remove(_enemy);
            // isForceBattle keeps kills reported before BuildForceBattle from starting a wave.
            if (count == 0 && needKilledEnemyList.Count == 0 && isForceBattle)
            {
                StartCoroutine(SpawnEnemy());
            }
        }
    }
}
