/*
 * Builds a level at runtime from a tree of marker transforms placed under this object. BuildScene
 * walks every descendant. It skips editor-only markers, but from those it still takes camera
 * positions and moving terrain and spawns the opening and ending helicopters. For every other
 * marker it either spawns a pooled enemy or loads a prefab named after the marker and parents it
 * under that marker. Arguments are packed into marker names: '_' separates them for enemies and
 * roads, '-' for scriptable objects. The terminal, boss trigger and ending helicopter it finds are
 * kept in public fields that other scripts read, such as TerminalTrigger. After the walk the
 * player is seated on the opening helicopter and the map's lighting is applied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// 地图起点的transform
    /// </summary>
    public Transform startPoint;

    /// <summary>
    /// 玩家开场过渡到场地边缘的目标点
    /// </summary>
    public GameObject movePoint;

    public GameObject helicopter;

    public Transform roadRoot;

    public Transform bossRoot;

    public BossSpawnTrigger bossSpawnTrigger;

    public Transform bossCameraPos;

    public TerminalTrigger escape;

    public GameObject endPoint;

    public Helicopter endingHelicopter;

    public FollowingWall leftAirWall;
    public Transform leftBound;

    public Transform rightAirWall;
    public Transform rightBound;

    public Transform enemySpawnTrigger;

    public MovingTerrain movingTerrain;

    public Transform verticalCameraPos;

    public int LiftCount = 0;

    /// <summary>
    /// Resolves references by name. GameObject.Find only returns active objects, and its result is
    /// used at once, so StartPoint, LeftAirWall and RightAirWall must exist and be active.
    /// transform.Find only looks at direct children of this object.
    /// </summary>
    public void InitSceneObjects()
    {
        roadRoot = transform.Find("RoadRoot");
        bossRoot = transform.Find("BossRoot");
        startPoint = GameObject.Find("StartPoint").transform;
        movePoint = GameObject.Find("MovePoint");
        helicopter = GameObject.Find("Helicopter");
        endPoint = GameObject.Find("EndPoint");
        leftAirWall = GameObject.Find("LeftAirWall").GetComponent<FollowingWall>();
        // Each bound is the same transform as its air wall, so moving a wall moves its bound.
        leftBound = leftAirWall.transform;
        rightAirWall = GameObject.Find("RightAirWall").transform;
        rightBound = rightAirWall.transform;
    }

    /// <summary>
    ///  根据配置文件构建场景
    /// </summary>
    public void BuildScene()
    {
        // This local, not the GameObject field of the same name, holds the opening helicopter
        // found during the walk; after the loop the player is seated on it.
        Helicopter helicopter = null;

        // The array is taken before anything is spawned, so prefabs added under markers during the
        // loop are never visited. It also includes this object's own transform, which the skip
        // test below excludes.
        Transform[] landmarks = GetComponentsInChildren<Transform>();
        foreach (Transform landmark in landmarks)
        {
            // 编辑器数据跳过
            if (landmark.name.Contains("Root") ||
                landmark.name.Equals("StartPoint") ||
                landmark.Equals(transform) ||
                landmark.parent.name.Equals("CommonRoot") ||
                landmark.parent.name.Equals("BossRoot") ||
                landmark.parent.parent.name.Equals("TriggerRoot") ||
                landmark.parent.parent.name.Contains("BossSpawn") ||
                landmark.parent.parent.name.Equals("ForceBattleTrigger") ||
                landmark.parent.parent.name.Equals("ForceMovingBattlerTrigger") ||
                landmark.name.Equals("ForceMovingBattlerTrigger") ||
                landmark.name.Equals("TurretGroup") ||
                landmark.tag.Equals("SceneObject_Skip"))
            {

                // Some skipped markers are still used. A CameraPos directly under BossRoot becomes
                // the boss camera and so never reaches the vertical-camera branch. RoadRoot
                // supplies the moving terrain only in ForceMoving games. Any other CameraPos
                // becomes the vertical camera in the three vertical-style modes.
                if (!landmark.name.StartsWith("Endless") &&
                    !landmark.name.StartsWith("Scene") &&
                    landmark.parent.name.Equals("BossRoot") &&
                    landmark.name.Equals("CameraPos"))
                {
                    bossCameraPos = landmark;
                }
                else if (landmark.name.Equals("RoadRoot") && LevelManager.Instance.GameType == Game_Type_Enum.ForceMoving)
                {
                    movingTerrain = landmark.GetComponent<MovingTerrain>();
                }
                else if(landmark.name.Equals("CameraPos") && (
                    LevelManager.Instance.GameType == Game_Type_Enum.Vertical ||
                    LevelManager.Instance.GameType == Game_Type_Enum.VerticalBoss ||
                    LevelManager.Instance.GameType == Game_Type_Enum.ForceMoving))
                {
                    verticalCameraPos = landmark;
                }
                else if(landmark.name.Equals("Helicopter"))
                {
                    // Helicopter and EndPoint markers load the same prefab; only BuildOpenning
                    // versus BuildEnding sets them apart. If several Helicopter markers qualify,
                    // the last one visited carries the player.
                    GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("New/SceneObject/Helicopter"));
                    go.transform.position = landmark.transform.position;
                    helicopter = go.GetComponent<Helicopter>();
                    helicopter.BuildOpenning();
                }
                else if(landmark.name.Equals("EndPoint"))
                {
                    GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("New/SceneObject/Helicopter"));
                    go.transform.position = landmark.transform.position;
                    endingHelicopter = go.GetComponent<Helicopter>();
                    endingHelicopter.BuildEnding();
                }
                // Skipped markers never get a prefab and never fill the terminal or boss-trigger
                // fields.
                continue;
            }

            GameObject goSceneObject;

            // Enemy markers are named Name_AI_Type. For example, Enemy_2_1 spawns pool entry Enemy
            // with AI 2 and AI type 1. Because field one equals 2, the marker's first child
            // becomes the spawn point.
            if (landmark.parent.name.Equals("EnemyRoot"))
            {
                goSceneObject =
                    LevelManager.Instance.enemySpawnPool.Spawn(
                        landmark.name.Contains("_") ?
                        landmark.name.Split('_')[0] :
                        landmark.name).gameObject;

                goSceneObject.transform.position = landmark.position;


                // Field one is parsed twice: once as this switch and once as the AI value. The
                // name needs at least three '_' parts, and a marker with AI value 2 needs at least
                // one child.
                if (int.Parse(landmark.name.Split('_')[1].ToString()) == 2)
                {
                    goSceneObject.GetComponent<EnemyControll>().SetSpawnPoint(landmark.GetChild(0));
                }

                goSceneObject.GetComponent<EnemyControll>().Init((Enemy_Speical_AI)int.Parse(landmark.name.Split('_')[1].ToString()), (Enemy_Speical_AI_Type)int.Parse(landmark.name.Split('_')[2].ToString()));
            }
            else if (landmark.tag.Equals("SceneObjectScriptable"))
            {
                // Scriptable markers are named Prefab-arg-arg. For example,
                // SpreadTurret-L-3-3-1-0.25-0.5 loads prefab SpreadTurret and passes
                // ["L","3","3","1","0.25","0.5"] to Build.
                string[] _sceneObjectPropery = landmark.name.Split('-');

                List<string> _sceneObjectPropertyFinal = new List<string>(_sceneObjectPropery);
                // List.Remove drops the first matching entry, which is index zero itself, so a
                // later argument equal to the prefab name is kept.
                _sceneObjectPropertyFinal.Remove(_sceneObjectPropery[0]);

                // The instance is parented under the marker, so its placement comes from the
                // marker.
                goSceneObject = NGUITools.AddChild(
                    landmark.gameObject,
                    Resources.Load<GameObject>("New/SceneObject/" + _sceneObjectPropery[0]));

                SceneObjectBase _sceneObject = goSceneObject.GetComponent<SceneObjectBase>();
                SceneObjectScriptableBase _sceneObjectScriptable = goSceneObject.GetComponent<SceneObjectScriptableBase>();

                // Unity's object truth test picks SceneObjectBase first, such as turrets. The
                // prefab must carry one of the two components, or the else branch dereferences
                // null.
                if (_sceneObject)
                {
                    _sceneObject.Build(_sceneObjectPropertyFinal.ToArray());
                }
                else
                {
                    _sceneObjectScriptable.Build(_sceneObjectPropertyFinal.ToArray());
                }
            }
            else if (landmark.name.Contains("road") && landmark.name.Contains("_"))
            {
                // Any name containing both "road" and '_' uses the text before the first '_'. This
                // lets many road markers with unique names share one prefab.
                goSceneObject = NGUITools.AddChild(
                    landmark.gameObject,
                    Resources.Load<GameObject>("New/SceneObject/" + landmark.name.Split('_')[0]));
            }
            else
            {
                // All remaining markers load a prefab whose path is the marker name verbatim.
                goSceneObject = NGUITools.AddChild(
                    landmark.gameObject,
                    Resources.Load<GameObject>("New/SceneObject/" + landmark.name));
            }

            if (landmark.name.Equals("road") && landmark.tag.Equals("Wall"))
            {
                // A plain "road" marker tagged Wall passes the tag to its instance, so tag checks
                // on that object see a wall.
                goSceneObject.tag = "Wall";
            }

            if (landmark.name.Equals("Terminal"))
            {
                // A later Terminal marker overwrites an earlier one; the same holds for BossSpawn
                // below.
                escape = goSceneObject.GetComponent<TerminalTrigger>();
            }

            if (landmark.name.Equals("BossSpawn"))
            {
                bossSpawnTrigger = goSceneObject.GetComponent<BossSpawnTrigger>();
            }

            goSceneObject.name = goSceneObject.name + "(Clone)";
        }

        if (helicopter)
        {
            // The player is put 5 units above the helicopter's land point and parented to it, so
            // it moves with the helicopter. This happens only when an opening helicopter was
            // spawned.
            PlayerController.curPlayer.transform.position = helicopter.landPoint.position + Vector3.up * 5;
            PlayerController.curPlayer.transform.parent = helicopter.transform;
        }

        // 应用关卡光照
        SceneRenderSettings.InitStoryModeSceneRenderSettings(LevelManager.Instance.stMap);
    }
}
