/*
 * Runs one level. Start loads the player record and the map chosen in UIManager.gameData, fills
 * the enemy pool, and builds the scene, player and main UI. OnOpenningFinish then fades the camera
 * in, shows any opening dialogue and sets gameIsBegin. After that, Update drives the end of play
 * through the GameState setter: a loss moves to the real over state, a win shows closing dialogue
 * first, and the waiting state after death leads to the revive prompt. Boss stats scale with
 * difficulty, and the class also picks targets, rolls drops and builds result data.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
/// <summary>
/// Plain holder filled by GetResultData with seconds played, the best combo and health as a 0 to 1
/// fraction.
/// </summary>
public class SettleData
{
    public float PlayTime
    {
        set;
        get;
    }

    public int ComboMax
    {
        set;
        get;
    }

    public float Hp
    {
        set;
        get;
    }
}
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// These statics outlive the scene. Start resets gameIsBegin and gameIsOver, but IsWin changes
    /// only when a win or a loss is reached.
    /// </summary>
    public static bool IsWin = false;
    public static bool gameIsBegin = false;
    public static bool gameIsOver = false;

    private Player_Type_Enum m_PlayerType;
    public Player_Type_Enum MPlayerType {
        get{ return m_PlayerType; }
        set{ m_PlayerType = value; }
    }

    private BuffManager m_BuffManager;
    /// <summary>
    /// Fetches the BuffManager on this object on first use; Start also fills it early.
    /// </summary>
    public BuffManager buffManager
    {
        get
        {
            if (m_BuffManager == null)
            {
                m_BuffManager = this.GetComponent<BuffManager>();
            }
            return m_BuffManager;
        }
    }

    /// <summary>
    /// Time.time when play began, set by OnOpenningFinish; GetResultData subtracts it to get play
    /// time.
    /// </summary>
    public float StartTime = 0;
    /// <summary>
    /// A nonzero value lets the waiting state in Update move to revive once 0.75 seconds of
    /// Time.time have passed since it.
    /// </summary>
    public float dieTime;

    [SerializeField]
    private Game_State_Enum m_GameState = Game_State_Enum.S_Playing;
    private static LevelManager _instance = null;
    /// <summary>
    /// The setter runs its side effects before it stores the value, so assigning the same state
    /// again repeats them. The lose paths inside the revive prompt write m_GameState directly to
    /// avoid that.
    /// </summary>
    public Game_State_Enum GameState
    {
        set
        {
            if (value == Game_State_Enum.S_Win)
            {
                GameAudioManager.PlayBGM("ui_victory");
            }else
            if (value == Game_State_Enum.S_Over)
            {

            }else
            if (value == Game_State_Enum.S_Revice)
            {
                // Calls a Java method named Reborn on the current Android activity through Unity's
                // Java bridge and disposes both handles afterwards.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo.Call("Reborn");
                    }
                }

                // First callback: with at least 50 coins it takes 50, saves, revives and restores
                // time scale, so 120 coins leaves 70. With fewer coins, such as 30, a second
                // message ends the run as a loss when it closes. The second callback ends the run
                // as a loss the same way.
                MessageBoxCtrl.ShowUp ("是否花费50金币立即复活,回到战场?", () => {
                    if (playerInfo.coin >= 50) {
                        playerInfo.coin -= 50;
						LocalDataService.UpdatePlayerInfo(playerInfo);
						ReviceAll();
						Time.timeScale = 1;
					} else { 
						MessageBoxCtrl.ShowUp("金币不足!", () => {
                            Time.timeScale = 1;
						    IsWin = false;
						    // Writing the field skips the setter, and Update then finds S_Over and
						    // runs the loss path.
						    m_GameState = Game_State_Enum.S_Over;
							GameAudioManager.PlayBGM("ui_defeat");
						});
					}
				}, () => {
                    Time.timeScale = 1;
					IsWin = false;
					m_GameState = Game_State_Enum.S_Over;
					GameAudioManager.PlayBGM("ui_defeat");
				});
            }else
            if (value == Game_State_Enum.S_RealOver)
            {
                // Opens the result panel; Update reaches this once the win or loss delay has run
                // out.
                GameOver();
            }else
            if(value==Game_State_Enum.S_Waiting)
            {
                
            }
            m_GameState = value;
        }
        get
        {
            return m_GameState;
        }
    }
    //关卡难度
    [SerializeField]
    private Difficulty_Type_Enum m_DiffType = Difficulty_Type_Enum.E_Normal;
    /// <summary>
    /// Difficulty comes from UIManager.gameData in Start; GetBossAttack and GetBossHp multiply by
    /// it.
    /// </summary>
    public Difficulty_Type_Enum MDiff
    {
        get
        {
            return m_DiffType;
        }
        set
        {
            m_DiffType = value;
        }
    }

    [SerializeField]
    private Game_Type_Enum gameType;
    public Game_Type_Enum GameType
    {
        get
        {
            return gameType;
        }
        set
        {
            gameType = value;
        }
    }

    [SerializeField]
    private PLAY_MODE_ENUM m_PlayMode = PLAY_MODE_ENUM.play_mode_endless;
    /// <summary>
    /// Null until this object's Start has run.
    /// </summary>
    public static LevelManager Instance{
        get{
            return _instance;
        }
    }
    public PLAY_MODE_ENUM MPlayMode
    {
        get{
            return m_PlayMode;
        }
    }

    public int m_CurrentLevel = 0;
	private PlayerInfo m_playerInfo;
	public BossAIData boss;
    public Transform guideObjectPos;
	/// <summary>
	/// Start finds these by name and shares them statically; each is null if no object of that name
	/// exists.
	/// </summary>
	public static GameObject uiroot;
	public static GameObject effectroot;
	public static GameObject sceneroot;
	public CameraFollow sceneCamera;
    public GameObject maingameUI;

	public StMap stMap;
	public SceneManager sceneManager;


	public int forceBattleTriggerIndex = 0;
	public List<ForceBattleTrigger> forceBattleTriggers = new List<ForceBattleTrigger>();
	public ForceMovingBattlerTrigger forceMovingBattlerTrigger;
	public SpawnPool enemySpawnPool;
	public SpawnPool uiPool;
	public SpawnPool uiFontPool;

	//配置文件数据
    public int MCurrentLevel{
        get{
            return m_CurrentLevel;
        }
        set{
            m_CurrentLevel = value;
        }
    }
    
	public PlayerInfo playerInfo{
		get{
			return m_playerInfo;
		}
	}
	public List<EnemyAIData> enemies = new List<EnemyAIData>();
	public List<SceneObjectBase> turrets = new List<SceneObjectBase>();
	/// <summary>
	/// Static table of enemy stats keyed by type, rebuilt by InitEnemySpawnPool from the map's
	/// enemy list; CreateBoss reads its E_Enemy1 entry.
	/// </summary>
	public static Dictionary<Enemy_Type_Enum, StEnemy> enemyData = new Dictionary<Enemy_Type_Enum, StEnemy>();

	private GameObject SceneLighting;
    /// <summary>
    /// Order matters here: stMap must load before the pools and the scene, and InitScene assigns
    /// sceneManager before InitPlayer and BuildScene use it.
    /// </summary>
    private void Start()
    {
        this.m_playerInfo = LocalDataService.GetPlayerInfo();
        uiroot = GameObject.Find("UI Root");
        effectroot = GameObject.Find("EffectRoot");
        sceneroot = GameObject.Find("Scene");
        // Set before any Init call, so code run during those steps can reach Instance.
        LevelManager._instance = this;
		this.m_BuffManager = this.GetComponent<BuffManager>();
        this.StartTime = 0;
        PlayerControllerBase.isShowByUI = false;
        LevelManager.gameIsBegin = false;
        LevelManager.gameIsOver = false;
        this.WaitTimeWin = 0f;
        this.WaitTimeLose = 0f;

        // Mode, difficulty and level come from UIManager.gameData, so it must be filled before
        // this scene starts.
        m_PlayMode = UIManager.gameData.GameMode;
        m_DiffType = UIManager.gameData.Difficulty;
        m_CurrentLevel = UIManager.gameData.CurrentLevel;
        // Precondition: a map row must exist for this level, because GameType and every Init step
        // below read stMap at once.
        stMap = LocalDataService.GetStMapById(UIManager.gameData.CurrentLevel);
        GameType = stMap.gameType;
        InitEnemySpawnPool();
        InitUIPool();
        InitScene();
        InitPlayer();
		maingameUI = MainGameUIManager.OpenMainGamePanel (uiroot);
        sceneManager.BuildScene();
        InitCamera();
        UIManager.IsGame = true;

		// Records the current day of the year on the player record and saves it.
		m_playerInfo.lastLoginDay = System.DateTime.Now.DayOfYear;
		LocalDataService.UpdatePlayerInfo (m_playerInfo);

        GameAudioManager.bgm = GameAudioManager.PlayLoopBGM("bgm_game");
    }

    void Update ()
	{
        // Nothing below runs until OnOpenningFinish sets gameIsBegin.
        if (!LevelManager.gameIsBegin)
            return;
        if (GameState == Game_State_Enum.S_Playing)
        {
           
        }if(GameState==Game_State_Enum.S_Over)
        {
            // Start zeroes WaitTimeLose, so the first loss goes straight to S_RealOver. A positive
            // value, such as the 0.5 left by an earlier loss, first lowers time scale by deltaTime
            // each frame while it is at least 0.2.
            if(WaitTimeLose<=0f)
            {
                GameState = Game_State_Enum.S_RealOver;
                Time.timeScale = 1f;
                WaitTimeLose = 0.5f;
            }else
            {
                float tScale = Time.timeScale;
                if(tScale>=0.2f)
                {
                    Time.timeScale = tScale - Time.deltaTime;
                }
                WaitTimeLose -= Time.deltaTime;
            }
       }else
       if(GameState==Game_State_Enum.S_Win)
       { 
            // IsWin is set first. Talking lines for position 4 of this map then decide: with
            // lines, the state becomes S_Talking, which keeps Update from opening the panel again
            // next frame, and closing the panel moves to S_RealOver. Without lines it moves there
            // at once.
            if(WaitTimeWin<=0f)
            {
                IsWin = true;

                List<StTalking> stTalkingList = LocalDataService.GetStTalkingsByMapIdAndPosition(LevelManager.Instance.MCurrentLevel, 4);
                if (stTalkingList != null && stTalkingList.Count > 0)
				{
                    GameState = Game_State_Enum.S_Talking;
					TalkingUIManager.OpenTalkingPanel(stTalkingList, () => { 
                        Time.timeScale = 1f;
                        this.WaitTimeWin = 0.5f;
						GameState = Game_State_Enum.S_RealOver;
					});
				} else { 
					// 关卡战斗结束，无台词
					Time.timeScale = 1f;
                    this.WaitTimeWin = 0.5f;
					GameState = Game_State_Enum.S_RealOver;
				}

            }else
            {
                // Time is held at 0.2 while the countdown runs. Because deltaTime is scaled, a
                // WaitTimeWin of 0.5 lasts about 2.5 real seconds.
                Time.timeScale = 0.2f;
                WaitTimeWin -= Time.deltaTime;
            }
       }else
       if(GameState==Game_State_Enum.S_Waiting)
       {
            // After death the game runs at half speed. With dieTime at 10.0, the state becomes
            // S_Revice once Time.time reaches 10.75, so the prompt opens once.
            Time.timeScale = 0.5f;
            if (dieTime != 0 && Time.time - dieTime >= 0.75f)
            {
                GameState = Game_State_Enum.S_Revice;
            }
      
       }
    }
	
    //创建玩家
    public void InitPlayer()
    {
    	// Spawns the player prefab at the scene's move point, or at the helicopter when there is
    	// none, turned -90 degrees on y, and registers it as PlayerController.curPlayer. Role
    	// record 1 supplies the stats and gun ids, and each bullet record is looked up by its
    	// gun's stgun_id.
    	GameObject player_go = null;
		if (sceneManager.movePoint) {
			player_go = Object.Instantiate (Resources.Load ("New/Player/Sakura/Sakura"), sceneManager.movePoint.transform.position, Quaternion.Euler (0f, -90f, 0f)) as GameObject;
		} else { 
			player_go = Object.Instantiate (Resources.Load ("New/Player/Sakura/Sakura"), sceneManager.helicopter.transform.position, Quaternion.Euler (0f, -90f, 0f)) as GameObject;
		}
		player_go.name = "Sakura";
		PlayerController player = player_go.GetComponent<PlayerController> ();
		PlayerController.curPlayer = player;

		DyRole dyRoleData = LocalDataService.GetDyRoleByStId (1);
		DyGun dyPrimaryGunData = LocalDataService.GetDyGunById (dyRoleData.primarygun_id);
		StGun stPrimaryGunData = LocalDataService.GetStGunById (dyPrimaryGunData.stgun_id);
		DyGun dyAssitGunData = null;
		StGun stAssitGunData = null;
		DyBullet dyPrimaryBulletData = LocalDataService.GetDyBulletById (dyPrimaryGunData.stgun_id);
		DyBullet dyAssitBulletData = null;
		// An assistant gun id of 0 means none, which leaves the assistant gun and bullet data null
		// for GameDataPlayer and Init.
		if (dyRoleData.assistantgun_id != 0) {
			dyAssitGunData = LocalDataService.GetDyGunById (dyRoleData.assistantgun_id);
			stAssitGunData = LocalDataService.GetStGunById (dyAssitGunData.stgun_id);
			dyAssitBulletData = LocalDataService.GetDyBulletById (dyAssitGunData.stgun_id);
		}

		PlayerController.curPlayer.Data = new GameDataPlayer(dyRoleData.hp, dyRoleData.def, dyRoleData.evd, dyRoleData.bullet, stPrimaryGunData, dyPrimaryGunData, stAssitGunData, dyAssitGunData, dyPrimaryBulletData, dyAssitBulletData);
		MPlayerType = Player_Type_Enum.player_type_EZ;
		player.Init (stPrimaryGunData, stAssitGunData);
		PlayerController.curPlayer.curDirection = PlayerDirection.right;
    }

    private void InitScene()
    {
        // Loads the scene prefab whose path ends with the map id, so id 3 gives New/Scene/Scene3.
        // It parents the prefab under the scene root and takes its SceneManager.
        GameObject go = NGUITools.AddChild(sceneroot, Resources.Load<GameObject>("New/Scene/Scene" + stMap.id));
        this.sceneManager = go.GetComponent<SceneManager>();
        sceneManager.InitSceneObjects();
    }

    public void InitCamera()
    {
        this.sceneCamera.enabled = true;
    }

    /// <summary>
    /// Splits the map's comma-separated enemy ids. For "1,3" it adds pools for Enemy1 and Enemy3,
    /// each preloading 10, and stores their stats under those enum values. The stats table is
    /// cleared first. A repeated id makes Dictionary.Add throw, and a non-numeric id makes
    /// int.Parse throw.
    /// </summary>
    private void InitEnemySpawnPool()
    {
        enemySpawnPool = PoolManager.Pools["EnemyPool"];
        string[] enemiesStr = stMap.enemyType.Split(',');
		enemyData.Clear ();
        foreach(string enemyStr in enemiesStr)
        {
            PrefabPool poolA = new PrefabPool(Resources.Load<Transform>("New/Enemy/Enemy" + enemyStr));
            poolA.preloadAmount = 10;
            poolA.spawnPool = enemySpawnPool;
            enemySpawnPool._perPrefabPoolOptions.Add(poolA);
            enemySpawnPool.CreatePrefabPool(poolA);
			enemyData.Add ((Enemy_Type_Enum)(int.Parse(enemyStr)), LocalDataService.GetStEnemy(int.Parse(enemyStr)));
        }
    }

	private void InitUIPool()
	{
		uiPool = PoolManager.Pools["UIPool"];
		uiFontPool = PoolManager.Pools["UIFontPool"];
	}

    /// <summary>
    /// Shows the camera and starts its fade-in. The fade callback either shows the opening dialogue
    /// for position 1 with input blocked and starts play when it closes, or starts play at once and
    /// shows the main UI. A hidden main UI is created below only if the one from Start is gone.
    /// </summary>
    public void OnOpenningFinish()
    {
        this.sceneCamera.gameObject.SetActive(true);
        StartCoroutine(sceneCamera.screenFade.FadeIn(delegate () {
			List<StTalking> stTalkingList = LocalDataService.GetStTalkingsByMapIdAndPosition(LevelManager.Instance.MCurrentLevel, 1);
			if (stTalkingList != null && stTalkingList.Count > 0) {
				PlayerController.curPlayer.inputBlock = true;
				TalkingUIManager.OpenTalkingPanel(stTalkingList, delegate () {
                    PlayerController.curPlayer.inputBlock = false;
                    gameIsBegin = true;
                    LevelManager.Instance.StartTime = Time.time;
                    if (!maingameUI)
                    {
                        maingameUI = MainGameUIManager.OpenMainGamePanel(uiroot);
                    }
				});
			} else {
                PlayerController.curPlayer.inputBlock = false;
                gameIsBegin = true;
                StartTime = Time.time;
                maingameUI.SetActive(true);
			}
        }));

        if (!maingameUI)
        {
            maingameUI = MainGameUIManager.OpenMainGamePanel(uiroot);
            maingameUI.SetActive(false);
        }
        // Vertical and force-moving levels use the scene's fixed camera point. Other levels place
        // the camera 1.5 to the right of the player and 0.93 below, so a player at (4, 2, 0) gives
        // (5.5, 1.07, 0).
        if (gameType == Game_Type_Enum.ForceMoving || gameType == Game_Type_Enum.Vertical || LevelManager.Instance.GameType == Game_Type_Enum.VerticalBoss)
        {
            sceneCamera.SetCameraPos(sceneManager.verticalCameraPos.position);
        }
        else
        {
            Vector3 playerPos = PlayerController.curPlayer.transform.localPosition;
            sceneCamera.SetCameraPos(new Vector3(1.5f + playerPos.x, playerPos.y - 0.93f, playerPos.z));
        }
    }

	/// <summary>
	/// Ignores both the enemy type and the difficulty and returns the map's enemyAttackRatio
	/// truncated to int, so 12.9 gives 12.
	/// </summary>
	public int GetEnemyAttack(Enemy_Type_Enum enemyType)
	{
		float attack = 0f;
		attack = stMap.enemyAttackRatio;
		return (int)attack;
	}

	/// <summary>
	/// Scales the map's boss attack by difficulty (x1 normal, x5 hard, x20 hell), keeps x1 for any
	/// other value, then truncates; 30 on hard gives 150.
	/// </summary>
	public int GetBossAttack()
	{
		float attack = 0f;
		attack = stMap.bossAttack;
		if (MDiff == Difficulty_Type_Enum.E_Normal)
		{
			attack *= 1f;
		}else if (MDiff == Difficulty_Type_Enum.E_Hard)
		{
			attack *= 5f;
		}else if (MDiff == Difficulty_Type_Enum.E_Hell)
		{
			attack *= 20f;
		}
		return (int)attack;
	}

	/// <summary>
	/// Like GetEnemyAttack, this ignores type and difficulty and truncates the map's enemyHpRatio.
	/// </summary>
	public int GetEnemyHp(Enemy_Type_Enum enemyType)
	{
		float hp = 0f;
		hp = stMap.enemyHpRatio;
		return (int)hp;
	}

	/// <summary>
	/// Boss health scales x1, x10 or x50 by difficulty before truncation; 1000 on hell gives 50000.
	/// </summary>
	public int GetBossHp()
	{
		float hp = 0f;
		hp = stMap.bossHp;
		if (MDiff == Difficulty_Type_Enum.E_Normal)
		{
			hp *= 1f;
		}else if (MDiff == Difficulty_Type_Enum.E_Hard)
		{
			hp *= 10f;
		}else if (MDiff == Difficulty_Type_Enum.E_Hell)
		{
			hp *= 50f;
		}
		return (int)hp;
	}

	/// <summary>
	/// With a boss set, returns the last of its attack positions and does not look at enemies.
	/// Otherwise, enemies and then turrets within 5 on x and 4 on y are split by whether they sit
	/// at or right of the hero's x. Each side keeps its smallest distance, with a stored 0 treated
	/// as none yet. The side the player faces wins and falls back to the other side; null means
	/// there is no candidate.
	/// </summary>
	public Transform GetNearestTarget(Vector3 heroPoint)
	{
		float stemp = 0f;
		float etemp = 0f;
		Transform eSupposeTransform = null;
		Transform sSupposeTransform = null;
		Transform es = null;
		if(boss!=null)
		{
			BossAIBase b = boss.GetComponent<BossAIBase>();
			for(int i=0;i<b.canBeAttackedPositions.Count;i++)
			{
				es = b.canBeAttackedPositions[i];
			}
		}
		//处理一般的怪物
		if(es!=null)
		{
			return es;
		}
		for (int eIndex = 0; eIndex < enemies.Count; eIndex++) {
			EnemyAIData enemy = this.enemies [eIndex];
			// Dead, inactive and ignored enemies are skipped, as is anything beyond 5 on x or 4 on
			// y.
			if (enemy.isDead || !enemy.gameObject.activeSelf || enemy.isIngoreTarget || enemy.distanceX > 5 || enemy.distanceY>4)
				continue;
			if (enemy != null) {
				if (heroPoint.x <= enemy.transform.position.x) {
					// Because the test is >=, ties go to the later entry: two enemies at distance
					// 3 keep the second.
					if (stemp == 0f || stemp >= enemy.distance) {
						stemp = enemy.distance;
						eSupposeTransform = enemy.center;
					}
				} else {
					if (etemp == 0f || etemp >= enemy.distance) {
						etemp = enemy.distance;
						sSupposeTransform = enemy.center;
					}
				}
			}
		}
        if (PlayerController.curPlayer.curDirection == PlayerDirection.right)
        {
            es = eSupposeTransform == null ? sSupposeTransform : eSupposeTransform;
        }
        else
        {
            es = sSupposeTransform == null ? eSupposeTransform : sSupposeTransform;
        }
		// Turrets share stemp and etemp with the enemy pass, so a turret replaces the enemy choice
		// only if it is as close or closer on the same side.
		for (int eIndex = 0; eIndex < turrets.Count; eIndex++) {
			SceneObjectBase supEnemy = this.turrets [eIndex];
			if (supEnemy.isDestroyed || supEnemy.distanceX > 5 || supEnemy.distanceY > 4)
				continue;
			if (supEnemy != null) {
				if (heroPoint.x <= supEnemy.transform.position.x) {
					if (stemp == 0f || stemp >= supEnemy.distance) {
						stemp = supEnemy.distance;
						eSupposeTransform = supEnemy.center;
					}
				} else {
					if (etemp == 0f || etemp >= supEnemy.distance) {
						etemp = supEnemy.distance;
						sSupposeTransform = supEnemy.center;
					}
				}
			}
		}
        if (PlayerController.curPlayer.curDirection == PlayerDirection.right)
        {
            es = eSupposeTransform == null ? sSupposeTransform : eSupposeTransform;
        }
        else
        {
            es = sSupposeTransform == null ? eSupposeTransform : sSupposeTransform;
        }
        return es;
	}

	public void GameOver()
	{
		MainGameResultUIManager.OpenMainGameResultPanel (uiroot);
	}

    //暂停游戏
    public void PauseGame()
    {
        if (GameState == Game_State_Enum.S_Playing)
        {
            Time.timeScale = 0f;
            GameState = Game_State_Enum.S_Pause;
        }
    }

    /// <summary>
    /// Hides the main UI in any state but leaves time scale as it is; ResumeGame still sets it to
    /// 1.
    /// </summary>
    public void PauseGameByTalking()
    {
        maingameUI.SetActive(false);
        if (GameState == Game_State_Enum.S_Playing)
        {
            GameState = Game_State_Enum.S_Pause;
        }
    }

    public void ResumeGame()
    {
        if (GameState == Game_State_Enum.S_Pause)
        {
            Time.timeScale = 1f;
            GameState = Game_State_Enum.S_Playing;
        }
    }

    //关卡战斗夹个结算 数据准备
    public SettleData GetResultData(){
		SettleData settleData = new SettleData ();
        settleData.PlayTime = Time.time - StartTime;
        settleData.ComboMax = FontCreate.Instance.ComboMax;
        // Hp left as a fraction of MaxHp; the result screen turns it into a percentage as the HUD does.
        settleData.Hp = (float)PlayerController.curPlayer.Data.Hp / (float)PlayerController.curPlayer.Data.MaxHp;
		return settleData;
	}

    /// <summary>
    /// Loads the prefab for the boss type, names it Boss plus the type number, places it and stores
    /// it in boss, which makes GetNearestTarget prefer its attack positions. Its data is built from
    /// the E_Enemy1 stats, so that type must be in the map's enemy list or the lookup throws.
    /// </summary>
    public void CreateBoss(Boss_Type_Enum bossType, Boss_Phase_Enum phase, Boss_Direction_Enum direction,Vector3 pos)
    {
        GameObject gto = Singleton<ResourceManager>.ShareInstance.LoadSyncAndInstantiate(PathTool.GetPathByBossType(bossType)) as GameObject;
        gto.name = "Boss" + (int)bossType;
        gto.transform.position = pos;
        BossAIData data=gto.GetComponent<BossAIData>();
		data.Build(enemyData[Enemy_Type_Enum.E_Enemy1]);
        boss = data;
        BossAIBase bossAIBase=gto.GetComponent<BossAIBase>();
        bossAIBase.Build(phase, direction);
    }
	public void DropCoin(Vector3 v3){
		// Random.Range excludes the int maximum, so 2 to 5 coins spawn, all at the given point
		// moved onto the player's z.
		int length = Random.Range (2, 6);
        for(int i=0;i<length;i++)
        {
            v3.z = PlayerController.curPlayer.transform.position.z;
            Transform coin = enemySpawnPool.Spawn("Coin");
            coin.transform.position = v3;
            coin.GetComponent<DropCoin>().Build();
        }
	}

    /// <summary>
    /// One roll in [0,1] picks a tier from stacked chances in the order C, B, A. With C 0.5, B 0.3
    /// and A 0.1, rolls up to 0.5 give C, up to 0.8 give B, up to 0.9 give A, and higher rolls give
    /// nothing. C ids are 1-30, B 31-60 and A 61-90. A zero chance skips its tier.
    /// </summary>
    public void DropMaterial(Enemy_Drop_Type enemyDropType, Vector3 v3)
    {
        float ran = Random.Range(0f, 1f);
        int material = 0;
        switch(enemyDropType)
        {
            case Enemy_Drop_Type.Normal:
                if (stMap.enemyDrop1C!=0 && ran <= stMap.enemyDrop1C)
                {
                    material = Random.Range(1, 31);
                }else if (stMap.enemyDrop1B != 0 && ran > stMap.enemyDrop1C && ran <=(stMap.enemyDrop1C+stMap.enemyDrop1B))
                {
                    material = Random.Range(31, 61);
                } else if (stMap.enemyDrop1A != 0 && ran > stMap.enemyDrop1C + stMap.enemyDrop1B && ran <= (stMap.enemyDrop1C + stMap.enemyDrop1B+stMap.enemyDrop1A))
                {
                    material = Random.Range(61, 91);
                }
                break;
            case Enemy_Drop_Type.Large:
                if (stMap.enemyDrop2C != 0 && ran <= stMap.enemyDrop2C)
                {
                    material = Random.Range(1, 31);
                }
                else if (stMap.enemyDrop2B != 0 && ran > stMap.enemyDrop2C && ran <= (stMap.enemyDrop2C + stMap.enemyDrop2B))
                {
                    material = Random.Range(31, 61);
                }
                else if (stMap.enemyDrop2A != 0 && ran > stMap.enemyDrop2C + stMap.enemyDrop2B && ran <= (stMap.enemyDrop2C + stMap.enemyDrop2B + stMap.enemyDrop2A))
                {
                    material = Random.Range(61, 91);
                }
                break;
        }
        if (material!=0)
        {
            v3.z = PlayerController.curPlayer.transform.position.z;
            Transform material_obj = enemySpawnPool.Spawn("Material");
            material_obj.transform.position = v3;
            material_obj.GetComponent<DropMaterial>().Build(material);
            // Counts each dropped material id for this level.
            if (enemyDropDic.ContainsKey(material))
            {
                enemyDropDic[material]++;
            }else
            {
                enemyDropDic.Add(material, 1);
            }
        }  
    }

    /// <summary>
    /// 复活当前所有主角
    /// </summary>
    public void ReviceAll()
    {
        PlayerController.curPlayer.Reborn();
        PlayerController.curPlayer.Invincible(2,false);
        // Setting S_Playing through the setter matches none of its branches, so it only stores the
        // state.
        GameState = Game_State_Enum.S_Playing;
    }
    public Dictionary<int, int> enemyDropDic = new Dictionary<int, int>();
    /// <summary>
    /// Resets the static bullet-pool flag, because static state outlives this scene.
    /// </summary>
    private void OnDestroy()
    {
        PlayerController.bulletSpawnPoolIsCreated = false;
    }

	/// <summary>
	/// Start sets both to 0, so these defaults show only before Start runs; Update sets each to 0.5
	/// after use.
	/// </summary>
	public float WaitTimeLose = 1.5f;
	public float WaitTimeWin = 1f;
}
