/*
 * Drives the player character of a side-scrolling shooter level: it takes joystick, jump, fire,
 * weapon-swap and grenade input, moves the Rigidbody-backed body along x, and keeps ammo, reload,
 * health and death state. Each frame Update probes the ground and walls with rays and advances the
 * ammo reload and invincibility timers, while FixedUpdate applies movement through Run and
 * RunEvent and turns the body toward the camera. Firing goes through InputAttack, which picks an
 * attack mode, then Attack, which aims at the target chosen by FindTarget and spawns bullets from
 * a shared static pool. Init must run first: it binds the two guns, sets the static curPlayer,
 * records the collider's standing shape and starts the intro coroutine that lifts the input block.
 * Many flags (inputBlock, roleState, the attack-mode booleans, needCheckGround) are shared by
 * these paths, so most methods both read and reset them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : PlayerControllerBase, ITakeDamage
{
	/// <summary>
	/// Aim category that Attack chooses from the angle to the target; it decides which aiming
	/// animator flag is raised.
	/// </summary>
	public enum AttackDirection
	{
		AttackDirection_None,
		AttackDirection_Up,
		AttackDirection_Above,
		AttackDirection_Below,
		AttackDirection_Normal,
		AttackDirection_Lying
	}

	public enum DebuffType
	{
		DebuffType_Nothing,
		DebuffType_Hurt,
		DebuffType_Stuned,
		DebuffType_Paralysis,
		DebuffType_Burn
	}

	/// <summary>
	/// Set by Init so other code can reach the active player statically; ChangeWeapon reads the
	/// weapon IDs through it.
	/// </summary>
	public static PlayerController curPlayer = null;

	[SerializeField]
	public GameDataPlayer Data;

	[SerializeField]
	private LayerMask walkableLayer;

	/// <summary>
	/// Set while a grenade throw is in progress; Grenade clears it at once for an airborne throw,
	/// and GrenadeCancelEvent clears it.
	/// </summary>
	public bool isSkilling;

	public bool isTalking;

	/// <summary>
	/// Size of the local z scale; Run writes it with a negative sign when the player faces left,
	/// which mirrors the model.
	/// </summary>
	public float tempScaleZ;

	public float tempPosY;

	/// <summary>
	/// The y position from the last frame on which a ground ray hit something; it is rewritten on
	/// every grounded frame.
	/// </summary>
	public float terrainHeight;

	/// <summary>
	/// Sideways drift per fixed step from a conveyor belt underfoot; zero off a belt, and reset to
	/// zero on every jump.
	/// </summary>
	[SerializeField]
	private float tempConveyerBeltSpeed;

	private float moveSpeed;

	private float xspeed;

	/// <summary>
	/// False for a short window after a jump or knock-up, so the ground rays do not report a
	/// landing while the body is still leaving the floor; WaitCheckGround turns it back on.
	/// </summary>
	private bool needCheckGround = true;

	[SerializeField]
	private float jumpForce = 10f;

	[SerializeField]
	private float doubleJumpForceRate = 1f;

	/// <summary>
	/// Latest joystick vector: y at or below -0.6 means lie down, and any non-zero x means move.
	/// </summary>
	[SerializeField]
	private Vector2 m_Speed = Vector2.zero;

	/// <summary>
	/// Time of the last primary shot; BulletManager sets it back to 0 once the fire cooldown has
	/// passed, and only a value of 0 lets a reload begin.
	/// </summary>
	private float primaryWeaponAttackStartTime;

	/// <summary>
	/// Delay in seconds between the magazine qualifying for a reload and the reload timer starting.
	/// </summary>
	private float preReloadTime = 0.5f;

	private float primaryWeaponReloadStartTime;

	private float assistantWeaponReloadStartTime;

	private float primaryWeaponPreReloadStartTime;

	private float assistantWeaponPreReloadStartTime;

	[SerializeField]
	public AttackDirection attackDirection;

	/// <summary>
	/// Firing angle in degrees handed to the bullet: 0 is right, 180 is left, 90 is straight up,
	/// and negative values aim below the horizontal.
	/// </summary>
	public float attackAngle;

	private bool isReloading;

	/// <summary>
	/// While true, movement, jumping and firing are ignored; Init sets it, and the intro, talk,
	/// boss-camera and knock-up landing paths clear it.
	/// </summary>
	public bool inputBlock;

	public bool skillBlock;

	public bool grenadeBlock;

	/// <summary>
	/// Static pool shared by every player instance; InitPlayerBulletPool adds the weapon pools to
	/// it only while the static flag below is unset.
	/// </summary>
	public static SpawnPool playerSpawnPool;

	public static bool bulletSpawnPoolIsCreated;

	/// <summary>
	/// Seconds of invincibility left; InvincibleTime counts it down, and TakeDamage ignores hits
	/// only while invincible is set and this is positive.
	/// </summary>
	[SerializeField]
	private float invincibleTime = 2f;


	private GameDataWeapon curWeaponData;

	public StGun stGun_primary;

	public StGun stGun_assistant;

	public DyBullet dyBullet_primary;

	public DyBullet dyBullet_assistant;

	/// <summary>
	/// Primary weapon ID taken when a shot starts; pool prefab names are built from it, so a
	/// charged shot released later still uses the ID it started with.
	/// </summary>
	private int bulletId;

	/// <summary>
	/// False during the fire cooldown after a shot; InputAttack does nothing until BulletManager
	/// sets it back to true.
	/// </summary>
	public bool primaryWeaponBulletIsReady = true;

	/// <summary>
	/// Position at the moment of the first jump; Reborn puts the player back here after dying in
	/// the air without a dead trigger.
	/// </summary>
	public Vector3 tempPosBeforeJump = Vector3.zero;


	/// <summary>
	/// Name of the grandparent object of the ground collider under the player; substrings in it
	/// choose the belt drift, the depth offset and the camera height.
	/// </summary>
	[SerializeField]
	private string tempRoad = string.Empty;

	/// <summary>
	/// The single live bullet of gun type 4; while it is set, Attack spawns no further bullet for
	/// that gun.
	/// </summary>
	private Transform bullet4;

	private float bullet4StartTime;

	/// <summary>
	/// True from the start of a gun-6 charge until Idle or InputAttackCancel releases the shot.
	/// </summary>
	private bool bullet6Charging;

	private Transform bullet6Charge;

	private float bullet6ChargeStartTime;

	private AudioSource bullet6ChargeAudio;

	public bool isAttacking;

	/// <summary>
	/// Attack-mode flags, of which InputAttack sets at most one; GetRealAttackDamage takes its
	/// damage and crit bonus from the first one set, in the order run, back, jump, lying.
	/// </summary>
	[SerializeField]
	private bool runAttack;

	[SerializeField]
	private bool jumpAttack;

	[SerializeField]
	private bool backAttack;

	[SerializeField]
	private bool lyingAttack;

	/// <summary>
	/// Whether the stick points along (isForward) or against (isBackward) the facing direction;
	/// both are cleared when only belt drift moves the player.
	/// </summary>
	public bool isForward;

	public bool isBackward;

	/// <summary>
	/// Written by CheckIsTouchTheWall every frame; RunEvent and the belt drift refuse to move into
	/// a side that touches a wall.
	/// </summary>
	public bool m_ColliderLeft;

	public bool m_ColliderRight;

	public bool m_ColliderButtom;

	public bool m_ColliderTop;

	private CapsuleCollider m_Collider;

	/// <summary>
	/// Looked up on first use and cached, so later frames skip the GetComponent call.
	/// </summary>
	public CapsuleCollider MCollider
	{
		get
		{
			if (m_Collider == null)
			{
				m_Collider = GetComponent<CapsuleCollider>();
			}
			return m_Collider;
		}
	}

	/// <summary>
	/// Standing collider shape recorded in Init and restored whenever the player stands or jumps,
	/// while centerY, radius and height hold the lying shape.
	/// </summary>
	private float originalCenterY;

	private float originalRadius;

	private float originalHeight;

	[SerializeField]
	private float centerY;

	[SerializeField]
	private float radius;

	[SerializeField]
	private float height;

	private Rigidbody m_Rigidbody;

	public Rigidbody MRigidbody
	{
		get
		{
			if (m_Rigidbody == null)
			{
				m_Rigidbody = GetComponent<Rigidbody>();
			}
			return m_Rigidbody;
		}
	}

	/// <summary>
	/// Set whenever the player leaves the ground, so the next landing plays its sound once.
	/// </summary>
	private bool needPlayerLandingSound;

	/// <summary>
	/// Looping run sound started by Run; it is destroyed whenever movement stops, the player lies
	/// down or input is blocked, so at most one exists.
	/// </summary>
	private AudioSource runAudio;

	public bool invincible;

	[SerializeField]
	private SkinnedMeshRenderer mesh;

	private DeadTrigger deadTrigger;

	[SerializeField]
	private Transform hpPos;

	/// <summary>
	/// Size of the HP anchor's z scale; its sign is set opposite to the body's, so the bar is not
	/// mirrored along with the model.
	/// </summary>
	public float tempHpPosScaleZ = 1f;

	public HpBar hpBar;

	[SerializeField]
	private GameObject lowBullet;

	[SerializeField]
	private GameObject reload;

	/// <summary>
	/// Aim origin: Attack measures the angle from here to target, and lastTarget holds the previous
	/// target so FindTarget can notify both when it changes.
	/// </summary>
	public Transform center;

	public Transform target;

	public Transform lastTarget;

	public Transform shoot;

	/// <summary>
	/// Order matters: curPlayer and the weapon data must be set before GameBeginAnim and
	/// InitPlayerBulletPool run, and the collider's standing shape must be read before any lying
	/// pose changes it.
	/// </summary>
	public void Init(StGun stGun_left, StGun stGun_right)
	{
		stGun_primary = stGun_left;
		stGun_assistant = stGun_right;
		// Ammo records are looked up by each gun's id.
		dyBullet_primary = LocalDataService.GetDyBulletById(stGun_primary.id);
		dyBullet_assistant = LocalDataService.GetDyBulletById(stGun_assistant.id);
		curPlayer = this;
		// Muzzle lists are indexed by gun type minus one, so gun type 1 uses element 0.
		shoot = normalShootPos[stGun_primary.gun - 1];
		CurWeaponData = Data.PrimaryWeapon;
		playerAnimator.SetInteger(GunType, stGun_primary.gun);
		weapons.GetChild(Data.PrimaryWeapon.ID - 1).gameObject.SetActive(true);
		// Explosion names cycle through eight: weapon ID 10 gives (10 - 1) % 8 + 1 = 2, so
		// "Bullet2Explosion".
		normalBulletExplosionName = "Bullet" + ((Data.PrimaryWeapon.ID - 1) % 8 + 1) + "Explosion";
		originalCenterY = MCollider.center.y;
		originalRadius = MCollider.radius;
		originalHeight = MCollider.height;
		// Both speeds are the inspector base movementSpeed scaled by the weapon; a base of 0.1 and
		// a MovementSpeed factor of 0.9 give 0.09 per fixed step while not attacking.
		attackingMovementSpeed = movementSpeed * CurWeaponData.AttackingMovementSpeed;
		noAttackingMovementSpeed = movementSpeed * CurWeaponData.MovementSpeed;
		movementSpeed = noAttackingMovementSpeed;
		// Input stays blocked until GameBeginAnim has finished the intro and any opening talk.
		inputBlock = true;
		skillBlock = false;
		tempScaleZ = 1f;
		tempHpPosScaleZ = 0.65f;
		StartCoroutine(GameBeginAnim());
		InitPlayerBulletPool();
	}

	/// <summary>
	/// Pools are created only while the static flag is unset and only in the scene named
	/// Shooting2D; in any other scene just the pool reference is fetched.
	/// </summary>
	private void InitPlayerBulletPool()
	{
		if (bulletSpawnPoolIsCreated)
		{
			return;
		}
		playerSpawnPool = PoolManager.Pools["PlayerBulletPool"];
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Shooting2D"))
		{
			bulletSpawnPoolIsCreated = true;
			// Each pool is named by the weapon ID, so weapon 5 loads "New/Bullets/Bullet5" and
			// "New/Bullets/BulletExplosion5", the same names Attack later spawns.
			PrefabPool bulletPool = new PrefabPool(Resources.Load<Transform>("New/Bullets/Bullet" + Data.PrimaryWeapon.ID));
			bulletPool.preloadAmount = 15;
			bulletPool.spawnPool = playerSpawnPool;
			playerSpawnPool._perPrefabPoolOptions.Add(bulletPool);
			// The options entry just added is the last one in the list, so that is the one turned
			// into a live prefab pool.
			playerSpawnPool.CreatePrefabPool(playerSpawnPool._perPrefabPoolOptions[playerSpawnPool._perPrefabPoolOptions.Count - 1]);
			PrefabPool explosionPool = new PrefabPool(Resources.Load<Transform>("New/Bullets/BulletExplosion" + Data.PrimaryWeapon.ID));
			explosionPool.preloadAmount = 15;
			explosionPool.spawnPool = playerSpawnPool;
			playerSpawnPool._perPrefabPoolOptions.Add(explosionPool);
			playerSpawnPool.CreatePrefabPool(playerSpawnPool._perPrefabPoolOptions[playerSpawnPool._perPrefabPoolOptions.Count - 1]);
			// Only gun type 6 charges, so only it gets the charge-effect pool, with a smaller
			// preload of 2.
			if (stGun_primary.gun == 6)
			{
				PrefabPool chargePool = new PrefabPool(Resources.Load<Transform>("New/Bullets/BulletCharge" + Data.PrimaryWeapon.ID));
				chargePool.preloadAmount = 2;
				chargePool.spawnPool = playerSpawnPool;
				playerSpawnPool._perPrefabPoolOptions.Add(chargePool);
				playerSpawnPool.CreatePrefabPool(playerSpawnPool._perPrefabPoolOptions[playerSpawnPool._perPrefabPoolOptions.Count - 1]);
			}
			// An assistant weapon with the same ID as the primary uses the primary's pools, so its
			// own pools are added only when the IDs differ.
			if (Data.AssistantWeapon != null && Data.AssistantWeapon.ID != Data.PrimaryWeapon.ID)
			{
				bulletPool = new PrefabPool(Resources.Load<Transform>("New/Bullets/Bullet" + Data.AssistantWeapon.ID));
				bulletPool.preloadAmount = 15;
				bulletPool.spawnPool = playerSpawnPool;
				playerSpawnPool._perPrefabPoolOptions.Add(bulletPool);
				playerSpawnPool.CreatePrefabPool(playerSpawnPool._perPrefabPoolOptions[playerSpawnPool._perPrefabPoolOptions.Count - 1]);
				explosionPool = new PrefabPool(Resources.Load<Transform>("New/Bullets/BulletExplosion" + Data.AssistantWeapon.ID));
				explosionPool.preloadAmount = 15;
				explosionPool.spawnPool = playerSpawnPool;
				playerSpawnPool._perPrefabPoolOptions.Add(explosionPool);
				playerSpawnPool.CreatePrefabPool(playerSpawnPool._perPrefabPoolOptions[playerSpawnPool._perPrefabPoolOptions.Count - 1]);
				if (stGun_assistant.gun == 6)
				{
					PrefabPool chargePool = new PrefabPool(Resources.Load<Transform>("New/Bullets/BulletCharge" + Data.AssistantWeapon.ID));
					chargePool.preloadAmount = 2;
					chargePool.spawnPool = playerSpawnPool;
					playerSpawnPool._perPrefabPoolOptions.Add(chargePool);
					playerSpawnPool.CreatePrefabPool(playerSpawnPool._perPrefabPoolOptions[playerSpawnPool._perPrefabPoolOptions.Count - 1]);
				}
			}
		}
	}

	/// <summary>
	/// Runs only while the level is playing, so death, which switches the state to waiting, stops
	/// movement.
	/// </summary>
	private void FixedUpdate()
	{
		if (LevelManager.Instance != null && LevelManager.Instance.GameState == Game_State_Enum.S_Playing)
		{
			// The cached animator state is read by the attack, jump and grenade code to tell jump
			// states from ground states.
			stateInfo = playerAnimator.GetCurrentAnimatorStateInfo(0);
			Run();
			// After Run, the body is turned to face the camera on the horizontal plane and then
			// rotated -80 degrees about y; this replaces any rotation Run set, so the facing flip
			// that lasts comes from the mirrored z scale.
			Vector3 forward = Camera.main.transform.position - base.transform.position;
			forward.y = 0f;
			Quaternion rotation = Quaternion.LookRotation(forward);
			base.transform.rotation = rotation;
			base.transform.localEulerAngles += Vector3.up * -80f;
		}
	}

	/// <summary>
	/// Ground and wall probes run first so their flags are current, then the ammo reload and
	/// invincibility timers advance.
	/// </summary>
	private void Update()
	{
		CheckIsOnGround();
		CheckIsTouchTheWall();
		BulletManager();
		InvincibleTime();
	}

	/// <summary>
	/// The ray origin sits 0.1 above the pivot, so the downward probes start just inside the body
	/// rather than at the feet.
	/// </summary>
	private Vector3 GetColliderCenter()
	{
		Vector3 result = base.transform.position;
		result.y += 0.1f;
		return result;
	}

	/// <summary>
	/// Casts two short downward rays from just inside the collider's left and right edges; a hit on
	/// either counts as standing.
	/// </summary>
	public void CheckIsOnGround()
	{
		// During the post-jump window the player is treated as airborne whatever the rays would
		// hit.
		if (!needCheckGround)
		{
			roleState = RoleState.jumping;
			m_ColliderButtom = false;
			needPlayerLandingSound = true;
			playerAnimator.SetBool(AttackingBack, false);
			playerAnimator.SetBool(Lying, false);
			base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, 0f);
			return;
		}
		float colliderHeight = MCollider.bounds.size.y;
		Vector3 colliderCenter = GetColliderCenter();
		// Each ray is a quarter of the collider height long and starts 0.1 above the pivot, so a
		// 2-unit-tall collider probes 0.5 down, reaching 0.4 below the feet.
		HitBox rightHit = GeneralFunction.DrawDebugRay(colliderCenter + new Vector3(MCollider.bounds.size.x / 2f - 0.1f, 0f, 0f), -Vector3.up, colliderHeight * 0.25f, walkableLayer, true, Color.black);
		HitBox leftHit = GeneralFunction.DrawDebugRay(colliderCenter - new Vector3(MCollider.bounds.size.x / 2f - 0.1f, 0f, 0f), -Vector3.up, colliderHeight * 0.25f, walkableLayer, true, Color.white);
		if (rightHit != null || leftHit != null)
		{
			playerAnimator.SetBool(Jumping, false);
			playerAnimator.SetBool(DoubleJumping, false);
			playerAnimator.SetBool(JumpingEnd, false);
			playerAnimator.SetBool(DoubleJumpingEnd, false);
			// Landing ends a jump; landing from a knock-up also lifts the input block that
			// KnockedIntoTheAir set.
			if (roleState == RoleState.jumping)
			{
				roleState = RoleState.idle;
			}
			else if (roleState == RoleState.stunning)
			{
				roleState = RoleState.idle;
				inputBlock = false;
			}
			m_ColliderButtom = true;
			// Resetting the count here is what lets the next Jump be a first jump again.
			curJumpCount = 0;
			if (needPlayerLandingSound)
			{
				GameAudioManager.PlayBGM("landing");
				needPlayerLandingSound = false;
			}
			terrainHeight = base.transform.position.y;
			// The road is read from the ray on the facing side when that ray hit, otherwise from
			// whichever ray did hit.
			if (curDirection == PlayerDirection.left && leftHit != null)
			{
				tempRoad = leftHit.value.parent.parent.name;
			}
			else if (curDirection == PlayerDirection.right && rightHit != null)
			{
				tempRoad = rightHit.value.parent.parent.name;
			}
			else
			{
				tempRoad = ((rightHit == null && leftHit == null) ? string.Empty : ((rightHit == null) ? leftHit.value.parent.parent.name : rightHit.value.parent.parent.name));
			}
			if (tempRoad.Contains("ConveyerBelt"))
			{
				// Belt drift is a quarter of the movement speed, negative when the road name
				// contains "Left": a speed of 0.08 gives 0.02 per fixed step, or -0.02 on a left
				// belt.
				tempConveyerBeltSpeed = movementSpeed / 4f * ((!tempRoad.Contains("Left")) ? 1 : (-1));
			}
			else
			{
				tempConveyerBeltSpeed = 0f;
			}
			// Roads whose name contains this substring put the player at z 0.25; every other
			// grounded or airborne frame sets z back to 0.
			if (tempRoad.Contains("budingtou"))
			{
				base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, 0.25f);
			}
			else
			{
				base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, 0f);
			}
			if (CameraFollow.Instance != null)
			{
				// "Lift" and "Big" roads set the camera height to 9999; otherwise a name with an
				// underscore carries the height between the first and the next underscore, so
				// "Road_4.5" parses to 4.5 with the invariant culture, and that part must be a
				// number.
				if (tempRoad.Contains("Lift") || tempRoad.Contains("Big"))
				{
					CameraFollow.Instance.curCameraHeight = 9999f;
				}
				else if (tempRoad.Contains("_"))
				{
					CameraFollow.Instance.curCameraHeight = float.Parse(tempRoad.Split(new char[1] { '_' })[1], CultureInfo.InvariantCulture);
				}
			}
			tempPosY = base.transform.position.y;
			return;
		}
		// Neither ray found ground, so the player counts as airborne and running stops.
		roleState = RoleState.jumping;
		m_ColliderButtom = false;
		needPlayerLandingSound = true;
		playerAnimator.SetBool(Running, false);
		playerAnimator.SetBool(AttackingBack, false);
		playerAnimator.SetBool(Lying, false);
		base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, 0f);
	}

	/// <summary>
	/// Casts three rays per side (foot, middle and head height), each half the collider width long;
	/// a side counts as blocked if any ray hits a Wall or AirWall layer, or a Terrain-layer object
	/// tagged Wall.
	/// </summary>
	public void CheckIsTouchTheWall()
	{
		float colliderWidth = MCollider.bounds.size.x;
		Vector3 leftFootPos = base.transform.position + Vector3.left * 0.1f + Vector3.up * 0.1f;
		Vector3 leftHeadPos = base.transform.position + Vector3.left * 0.1f + Vector3.up * (MCollider.bounds.size.y - 0.1f);
		Vector3 leftMidPos = base.transform.position + Vector3.left * 0.1f + Vector3.up * (MCollider.bounds.size.y / 2f);
		Vector3 rightFootPos = base.transform.position + Vector3.right * 0.1f + Vector3.up * 0.1f;
		Vector3 rightHeadPos = base.transform.position + Vector3.right * 0.1f + Vector3.up * (MCollider.bounds.size.y - 0.1f);
		Vector3 rightMidPos = base.transform.position + Vector3.right * 0.1f + Vector3.up * (MCollider.bounds.size.y / 2f);
		// The foot ray tilts upward along (-1, 0.5), while the head and middle rays are level.
		HitBox leftFootHit = GeneralFunction.DrawDebugRay(leftFootPos, new Vector3(-1f, 0.5f, 0f), colliderWidth * 0.5f, walkableLayer, true, Color.red);
		HitBox leftHeadHit = GeneralFunction.DrawDebugRay(leftHeadPos, Vector3.left, colliderWidth * 0.5f, walkableLayer, true, Color.yellow);
		HitBox leftMidHit = GeneralFunction.DrawDebugRay(leftMidPos, Vector3.left, colliderWidth * 0.5f, walkableLayer, true, Color.blue);
		m_ColliderLeft = (leftFootHit != null && ((leftFootHit.layer.Equals("Terrain") && leftFootHit.tag.Equals("Wall")) || leftFootHit.layer.Equals("Wall") || leftFootHit.layer.Equals("AirWall"))) || (leftHeadHit != null && ((leftHeadHit.layer.Equals("Terrain") && leftHeadHit.tag.Equals("Wall")) || leftHeadHit.layer.Equals("Wall") || leftHeadHit.layer.Equals("AirWall"))) || (leftMidHit != null && ((leftMidHit.layer.Equals("Terrain") && leftMidHit.tag.Equals("Wall")) || leftMidHit.layer.Equals("Wall") || leftMidHit.layer.Equals("AirWall")));
		HitBox rightFootHit = GeneralFunction.DrawDebugRay(rightFootPos, new Vector3(1f, 0.5f, 0f), colliderWidth * 0.5f, walkableLayer, true, Color.red);
		HitBox rightHeadHit = GeneralFunction.DrawDebugRay(rightHeadPos, Vector3.right, colliderWidth * 0.5f, walkableLayer, true, Color.yellow);
		HitBox rightMidHit = GeneralFunction.DrawDebugRay(rightMidPos, Vector3.right, colliderWidth * 0.5f, walkableLayer, true, Color.blue);
		m_ColliderRight = (rightFootHit != null && ((rightFootHit.layer.Equals("Terrain") && rightFootHit.tag.Equals("Wall")) || rightFootHit.layer.Equals("Wall") || rightFootHit.layer.Equals("AirWall"))) || (rightHeadHit != null && ((rightHeadHit.layer.Equals("Terrain") && rightHeadHit.tag.Equals("Wall")) || rightHeadHit.layer.Equals("Wall") || rightHeadHit.layer.Equals("AirWall"))) || (rightMidHit != null && ((rightMidHit.layer.Equals("Terrain") && rightMidHit.tag.Equals("Wall")) || rightMidHit.layer.Equals("Wall") || rightMidHit.layer.Equals("AirWall")));
	}

	/// <summary>
	/// Intro sequence started by Init; it is the path that lifts the initial input block and marks
	/// the game as begun.
	/// </summary>
	private IEnumerator GameBeginAnim()
	{
		LevelManager.Instance.InitCamera();
		// With a move point the player runs to the start point over one second; without one the
		// player hangs without gravity for three seconds, then tweens in while the jump animation
		// plays.
		if (LevelManager.Instance.sceneManager.movePoint)
		{
			// The left air wall is switched off during the tween so it does not stop the player
			// reaching the start point.
			LevelManager.Instance.sceneManager.leftAirWall.curCollider.enabled = false;
			playerAnimator.SetBool(Running, true);
			playerTP.from = base.transform.position;
			playerTP.to = LevelManager.Instance.sceneManager.startPoint.position;
			playerTP.duration = 1f;
			playerTP.PlayForward();
			yield return new WaitForSeconds(1f);
			LevelManager.Instance.sceneManager.leftAirWall.curCollider.enabled = true;
			playerAnimator.SetBool(Running, false);
		}
		else
		{
			MRigidbody.useGravity = false;
			LevelManager.Instance.sceneManager.leftAirWall.curCollider.enabled = false;
			yield return new WaitForSeconds(3f);
			playerTP.from = base.transform.position;
			playerTP.to = LevelManager.Instance.sceneManager.startPoint.position;
			playerTP.duration = 1f;
			playerTP.PlayForward();
			playerAnimator.SetBool(Jumping, true);
			yield return new WaitForSeconds(0.1f);
			LevelManager.Instance.sceneManager.leftAirWall.curCollider.enabled = true;
			MRigidbody.useGravity = true;
		}
		yield return new WaitForSeconds(0.5f);
		// The HP bar is created on the first intro and only shown again afterwards.
		if (hpBar == null)
		{
			hpBar = HpBar.ShowHpBar(hpPos.gameObject, HpBar.HpBar_Type.Player);
		}
		else
		{
			hpBar.gameObject.SetActive(true);
		}
		hpBar.UpdateHp(1f);
		// Talk lines for position 1 play before the level; when there are any, gameIsBegin and the
		// start time are set only when the talk panel's callback runs.
		List<StTalking> stTalkingsByMapIdAndPosition = LocalDataService.GetStTalkingsByMapIdAndPosition(LevelManager.Instance.MCurrentLevel, 1);
		if (stTalkingsByMapIdAndPosition != null && stTalkingsByMapIdAndPosition.Count > 0)
		{
			inputBlock = true;
			TalkingUIManager.OpenTalkingPanel(stTalkingsByMapIdAndPosition, delegate
			{
				inputBlock = false;
				LevelManager.gameIsBegin = true;
				LevelManager.Instance.StartTime = Time.time;
			});
			yield break;
		}
		inputBlock = false;
		LevelManager.gameIsBegin = true;
		LevelManager.Instance.StartTime = Time.time;
	}

	/// <summary>
	/// Talk lines for position 3 play before the boss; when they exist, the camera pan runs without
	/// a callback and the talk panel receives onCameraMove instead, so it is passed to only one of
	/// the two.
	/// </summary>
	public void CameraMoveToBossPosAnim(Action onCameraMove)
	{
		Idle();
		List<StTalking> stTalkingsByMapIdAndPosition = LocalDataService.GetStTalkingsByMapIdAndPosition(LevelManager.Instance.MCurrentLevel, 3);
		if (stTalkingsByMapIdAndPosition != null && stTalkingsByMapIdAndPosition.Count > 0)
		{
			inputBlock = true;
			StartCoroutine(CameraMoveToBossPosAnimEvent(null));
			TalkingUIManager.OpenTalkingPanel(stTalkingsByMapIdAndPosition, onCameraMove);
		}
		else
		{
			StartCoroutine(CameraMoveToBossPosAnimEvent(onCameraMove));
		}
	}

	/// <summary>
	/// Shows the boss warning, lets the camera glide for two seconds, then snaps it to the boss
	/// camera position, enters boss mode and lifts the input block before calling onCameraMove.
	/// </summary>
	public IEnumerator CameraMoveToBossPosAnimEvent(Action onCameraMove)
	{
		GameAudioManager.PlayBGM("ui_warning");
		NGUITools.AddChild(LevelManager.uiroot, Resources.Load<GameObject>("New/InGameUI/BossWarning"));
		inputBlock = true;
		LevelManager.Instance.sceneCamera.needSmoothFollowToBossCameraPos = true;
		yield return new WaitForSeconds(2f);
		LevelManager.Instance.sceneCamera.needSmoothFollowToBossCameraPos = false;
		LevelManager.Instance.sceneCamera.transform.position = LevelManager.Instance.sceneManager.bossCameraPos.position;
		LevelManager.Instance.sceneCamera.isBossTime = true;
		inputBlock = false;
		if (onCameraMove != null)
		{
			onCameraMove();
		}
	}

	public void CameraFollowAnimByGuide(int index)
	{
		StartCoroutine(CameraFollowAnim(index));
	}

	/// <summary>
	/// Lets the camera follow the guide for two seconds, puts it back where it was, then opens the
	/// guide panel for index.
	/// </summary>
	public IEnumerator CameraFollowAnim(int index)
	{
		Vector3 tempPos = LevelManager.Instance.sceneCamera.transform.position;
		LevelManager.Instance.sceneCamera.needSmoothFollowByGuide = true;
		yield return new WaitForSeconds(2f);
		LevelManager.Instance.sceneCamera.needSmoothFollowByGuide = false;
		LevelManager.Instance.sceneCamera.SetCameraPos(tempPos);
		GameGuideManager.OpenGuidePanel(index);
	}

	/// <summary>
	/// Freezes the player at the end of the level: hides the in-game UI, blocks input and switches
	/// off gravity.
	/// </summary>
	public void GameFinish()
	{
		LevelManager.Instance.maingameUI.SetActive(false);
		inputBlock = true;
		MRigidbody.useGravity = false;
	}

	/// <summary>
	/// Clears every attack flag and the running and lying animator flags; it also releases a
	/// pending gun-6 charge as a shot, so calling it mid-charge fires rather than discards.
	/// </summary>
	public void Idle()
	{
		roleState = RoleState.idle;
		isAttacking = false;
		runAttack = false;
		backAttack = false;
		jumpAttack = false;
		lyingAttack = false;
		playerAnimator.SetBool(AttackingBack, false);
		playerAnimator.SetBool(Running, false);
		playerAnimator.SetBool(Lying, false);
		// The gun-4 bullet handle is dropped only once it is at least 0.5 seconds old, so a quick
		// re-press does not spawn a second bullet.
		if (bullet4 && Time.time - bullet4StartTime >= 0.5f)
		{
			bullet4 = null;
		}
		// The charged shot spends its ammo only now, at release, starting the fire cooldown and
		// possibly the reload exactly as Attack does for other guns.
		if (bullet6Charging)
		{
			primaryWeaponBulletIsReady = false;
			primaryWeaponAttackStartTime = Time.time;
			primaryWeaponPreReloadStartTime = 0f;
			Data.PrimaryWeapon.BulletCount -= Data.PrimaryWeapon.PerBulletCount;
			// The low-ammo warning shows at 15 percent or less: 4 of 30 is about 0.13, so it
			// shows; 5 of 30 is about 0.17, so it does not.
			if ((float)Data.PrimaryWeapon.BulletCount / (float)Data.PrimaryWeapon.MaxBulletCount <= 0.15f && !lowBullet.activeSelf)
			{
				lowBullet.SetActive(true);
			}
			if (Data.PrimaryWeapon.BulletCount <= 0)
			{
				Data.PrimaryWeapon.BulletCount = 0;
				lowBullet.SetActive(false);
				StartCoroutine(ReloadAnimation());
				GameAudioManager.PlayBGM("reload");
			}
			bullet6Charging = false;
			bullet6Charge = null;
			Transform bullet = playerSpawnPool.Spawn("Bullet" + bulletId);
			BulletCtrl bulletCtrl = bullet.GetComponent<BulletCtrl>();
			// The muzzle is picked from the current animator state: any of the jump states uses
			// the jumping muzzle.
			if (stateInfo.IsName(JumpStartState) || stateInfo.IsName(JumpLoopState) || stateInfo.IsName(JumpFallState) || stateInfo.IsName(DoubleJumpState))
			{
				bullet.position = jumpingShootPos[stGun_primary.gun - 1].position;
			}
			else
			{
				bullet.position = normalShootPos[stGun_primary.gun - 1].position;
			}
			// The third argument is how long the charge was held, in seconds.
			bulletCtrl.Build(attackAngle, "BulletExplosion" + bulletId, Time.time - bullet6ChargeStartTime);
			if (bullet6ChargeAudio)
			{
				UnityEngine.Object.Destroy(bullet6ChargeAudio.gameObject);
			}
		}
		m_Speed = Vector2.zero;
	}

	/// <summary>
	/// During a guided tutorial with input blocked the stick reads as zero; otherwise the vector is
	/// stored for the next Run.
	/// </summary>
	public void InputJoystick(Vector2 move)
	{
		if (inputBlock && GameGuideManager.isGuiding)
		{
			m_Speed = Vector2.zero;
		}
		else
		{
			m_Speed = move;
		}
	}

	/// <summary>
	/// Called from FixedUpdate; chooses between lying, moving and standing from m_Speed, and keeps
	/// the collider, animator flags, run sound and facing in step with that choice.
	/// </summary>
	private void Run()
	{
		if (PlayerControllerBase.isShowByUI || inputBlock || GameGuideManager.isGuiding)
		{
			if (runAudio != null)
			{
				UnityEngine.Object.Destroy(runAudio.gameObject);
				runAudio = null;
			}
			return;
		}
		// A stick pushed down by at least 0.6 while not jumping makes the player lie and swaps in
		// the smaller lying collider; belt drift still applies.
		if (m_Speed.y <= -0.6f && roleState != RoleState.jumping)
		{
			playerAnimator.SetBool(AttackingUp, false);
			playerAnimator.SetBool(AttackingNormal, false);
			playerAnimator.SetBool(AttackingBelow, false);
			playerAnimator.SetBool(AttackingAbove, false);
			playerAnimator.SetBool(AttackingBack, false);
			playerAnimator.SetBool(Running, false);
			runAttack = false;
			if (runAudio != null)
			{
				UnityEngine.Object.Destroy(runAudio.gameObject);
				runAudio = null;
			}
			playerAnimator.SetBool(Lying, true);
			roleState = RoleState.lying;
			MCollider.center = new Vector3(0f, centerY, 0.1f);
			MCollider.radius = radius;
			MCollider.height = height;
			// Belt drift is skipped when it would push into a wall: a positive drift is stopped by
			// a wall on the right, a negative one by a wall on the left.
			if ((!m_ColliderLeft || tempConveyerBeltSpeed >= 0f) && (!m_ColliderRight || tempConveyerBeltSpeed <= 0f))
			{
				movementDrag = tempConveyerBeltSpeed;
				base.transform.localPosition += new Vector3(movementDrag, 0f, 0f);
				isForward = false;
				isBackward = false;
			}
		}
		else if (m_Speed.x != 0f)
		{
			if (m_ColliderButtom)
			{
				// The running animation starts only from idle, lying or jump-end, and never in
				// force-moving levels.
				if (stateInfo.IsName(IdleState) || stateInfo.IsName(LyingState) || stateInfo.IsName(JumpEndState))
				{
					if (LevelManager.Instance.GameType != Game_Type_Enum.ForceMoving)
					{
						playerAnimator.SetBool(Running, true);
					}
				}
				roleState = RoleState.running;
			}
			playerAnimator.SetBool(Lying, false);
			MCollider.center = new Vector3(0f, originalCenterY, 0.1f);
			MCollider.radius = originalRadius;
			MCollider.height = originalHeight;
			// Pushing against the facing direction while firing, not in a jump attack, keeps the
			// facing and switches to a back attack; otherwise the body turns around.
			if (m_Speed.x < 0f && curDirection == PlayerDirection.right)
			{
				if (isAttacking && !jumpAttack && LevelManager.Instance.GameType != Game_Type_Enum.ForceMoving)
				{
					runAttack = false;
					backAttack = true;
					playerAnimator.SetBool(AttackingUp, false);
					playerAnimator.SetBool(AttackingNormal, false);
					playerAnimator.SetBool(AttackingBelow, false);
					playerAnimator.SetBool(AttackingAbove, false);
					playerAnimator.SetBool(AttackingBack, true);
					playerAnimator.SetBool(Running, false);
				}
				else
				{
					base.transform.localEulerAngles = Vector3.up * 105f;
					// Turning flips the sign of the z scale to mirror the model and gives the HP
					// anchor the opposite sign.
					base.transform.localScale = new Vector3(base.transform.localScale.x, base.transform.localScale.y, 0f - tempScaleZ);
					curDirection = PlayerDirection.left;
					hpPos.localScale = new Vector3(hpPos.localScale.x, hpPos.localScale.y, tempHpPosScaleZ);
				}
			}
			else if (m_Speed.x > 0f && curDirection == PlayerDirection.left)
			{
				if (isAttacking && !jumpAttack && LevelManager.Instance.GameType != Game_Type_Enum.ForceMoving)
				{
					runAttack = false;
					backAttack = true;
					playerAnimator.SetBool(AttackingUp, false);
					playerAnimator.SetBool(AttackingNormal, false);
					playerAnimator.SetBool(AttackingBelow, false);
					playerAnimator.SetBool(AttackingAbove, false);
					playerAnimator.SetBool(AttackingBack, true);
					playerAnimator.SetBool(Running, false);
				}
				else
				{
					base.transform.localEulerAngles = Vector3.up * 90f;
					base.transform.localScale = new Vector3(base.transform.localScale.x, base.transform.localScale.y, tempScaleZ);
					curDirection = PlayerDirection.right;
					hpPos.localScale = new Vector3(hpPos.localScale.x, hpPos.localScale.y, 0f - tempHpPosScaleZ);
				}
			}
			else
			{
				// Pushing along the facing direction ends any back attack.
				backAttack = false;
				playerAnimator.SetBool(AttackingBack, false);
			}
			RunEvent();
			if (runAudio == null)
			{
				runAudio = GameAudioManager.PlayLoopBGM("run");
			}
			// isForward and isBackward are measured against the facing, so pushing left while
			// facing left counts as forward.
			if (curDirection == PlayerDirection.right)
			{
				isForward = m_Speed.x > 0f;
				isBackward = m_Speed.x < 0f;
			}
			else
			{
				isForward = m_Speed.x < 0f;
				isBackward = m_Speed.x > 0f;
			}
		}
		else
		{
			// With no horizontal input, running and lying both return to idle and the standing
			// collider comes back.
			if (roleState == RoleState.running || roleState == RoleState.lying)
			{
				roleState = RoleState.idle;
			}
			backAttack = false;
			playerAnimator.SetBool(AttackingBack, false);
			playerAnimator.SetBool(Running, false);
			if (runAudio != null)
			{
				UnityEngine.Object.Destroy(runAudio.gameObject);
				runAudio = null;
			}
			playerAnimator.SetBool(Lying, false);
			MCollider.center = new Vector3(0f, originalCenterY, 0.1f);
			MCollider.radius = originalRadius;
			MCollider.height = originalHeight;
			if ((!m_ColliderLeft || tempConveyerBeltSpeed >= 0f) && (!m_ColliderRight || tempConveyerBeltSpeed <= 0f))
			{
				movementDrag = tempConveyerBeltSpeed;
				base.transform.localPosition += new Vector3(movementDrag, 0f, 0f);
				isForward = false;
				isBackward = false;
			}
		}
	}

	/// <summary>
	/// Moves the body along x by movementSpeed times the numeric value of curDirection, plus belt
	/// drift; it returns without moving when a wall is in the way.
	/// </summary>
	public void RunEvent()
	{
		if (inputBlock || GameGuideManager.isGuiding)
		{
			return;
		}
		moveSpeed = movementSpeed * (float)curDirection;
		xspeed = 0f;
		// Off the jump flag the full step applies; with the jump flag set it applies in the run
		// state or while roleState is jumping, and is zero otherwise.
		if (!playerAnimator.GetBool(Jumping))
		{
			xspeed = moveSpeed;
		}
		else if (stateInfo.IsName(RunState))
		{
			xspeed = moveSpeed;
		}
		else if (stateInfo.IsName(IdleState))
		{
			xspeed = 0f;
		}
		else if (roleState == RoleState.jumping)
		{
			xspeed = moveSpeed;
		}
		// Movement is blocked by a wall on the facing side during normal movement, or by one on
		// the side behind during a back attack, because a back attack moves away from the facing.
		if ((m_ColliderLeft && curDirection == PlayerDirection.left && !backAttack) || (m_ColliderRight && curDirection == PlayerDirection.right && !backAttack))
		{
			return;
		}
		if ((m_ColliderLeft && curDirection == PlayerDirection.right && backAttack) || (m_ColliderRight && curDirection == PlayerDirection.left && backAttack))
		{
			return;
		}
		movementDrag = tempConveyerBeltSpeed;
		xspeed += movementDrag;
		// During a back attack the step is negated, so the player walks backwards while still
		// facing the same way.
		if (playerAnimator.GetBool(AttackingBack))
		{
			base.transform.localPosition += new Vector3(0f - xspeed, 0f, 0f);
		}
		else
		{
			base.transform.localPosition += new Vector3(xspeed, 0f, 0f);
		}
		// Moving clears the aiming flags; Attack raises them again on the next shot.
		playerAnimator.SetBool(AttackingUp, false);
		playerAnimator.SetBool(AttackingNormal, false);
		playerAnimator.SetBool(AttackingBelow, false);
		playerAnimator.SetBool(AttackingAbove, false);
	}

	/// <summary>
	/// Allows two jumps before landing: curJumpCount 0 gives the first jump, 1 the double jump, and
	/// 2 does nothing until CheckIsOnGround resets it.
	/// </summary>
	public void Jump()
	{
		if (!inputBlock && !GameGuideManager.isGuiding)
		{
			if (curJumpCount == 0)
			{
				needCheckGround = false;
				tempConveyerBeltSpeed = 0f;
				playerAnimator.SetBool(AttackingUp, false);
				playerAnimator.SetBool(AttackingNormal, false);
				playerAnimator.SetBool(AttackingBelow, false);
				playerAnimator.SetBool(AttackingAbove, false);
				playerAnimator.SetBool(AttackingBack, false);
				playerAnimator.SetBool(AttackingLying, false);
				playerAnimator.SetBool(AttackingRunning, false);
				playerAnimator.SetBool(Running, false);
				playerAnimator.SetBool(Lying, false);
				MCollider.center = new Vector3(0f, originalCenterY, 0.1f);
				MCollider.radius = originalRadius;
				MCollider.height = originalHeight;
				// Started by name so the double jump and the knock-up can stop it with
				// StopCoroutine("WaitCheckGround") before starting a longer window.
				StartCoroutine("WaitCheckGround", 0.2f);
				playerAnimator.SetBool(Jumping, true);
				playerAnimator.SetBool(JumpingEnd, true);
				roleState = RoleState.jumping;
				curJumpCount = 1;
				tempPosBeforeJump = base.transform.position;
				// Vertical velocity is zeroed before each impulse, so jump height does not depend
				// on current vertical speed, even when falling before the double jump.
				MRigidbody.velocity = new Vector3(MRigidbody.velocity.x, 0f, MRigidbody.velocity.z);
				MRigidbody.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
				GameAudioManager.PlayBGM("jump");
			}
			else if (curJumpCount == 1)
			{
				StopCoroutine("WaitCheckGround");
				needCheckGround = false;
				tempConveyerBeltSpeed = 0f;
				StartCoroutine("WaitCheckGround", 0.4f);
				playerAnimator.SetBool(DoubleJumping, true);
				playerAnimator.SetBool(JumpingEnd, true);
				playerAnimator.SetBool(DoubleJumpingEnd, true);
				roleState = RoleState.jumping;
				curJumpCount = 2;
				MRigidbody.velocity = new Vector3(MRigidbody.velocity.x, 0f, MRigidbody.velocity.z);
				// The double-jump impulse is jumpForce times doubleJumpForceRate; with the
				// defaults 10 and 1 both jumps get the same impulse.
				MRigidbody.AddForce(Vector3.up * jumpForce * doubleJumpForceRate, ForceMode.Impulse);
				GameAudioManager.PlayBGM("jump");
			}
		}
	}

	/// <summary>
	/// A forced jump with 1.2 times jumpForce that leaves curJumpCount unchanged.
	/// </summary>
	public void EndingJump()
	{
		playerAnimator.SetBool(AttackingBack, false);
		playerAnimator.SetBool(Running, false);
		playerAnimator.SetBool(Lying, false);
		playerAnimator.SetBool(Jumping, true);
		playerAnimator.SetBool(JumpingEnd, true);
		MRigidbody.velocity = new Vector3(MRigidbody.velocity.x, 0f, MRigidbody.velocity.z);
		MRigidbody.AddForce(Vector3.up * jumpForce * 1.2f, ForceMode.Impulse);
		needCheckGround = false;
		StartCoroutine("WaitCheckGround", 0.2f);
		GameAudioManager.PlayBGM("jump");
	}

	/// <summary>
	/// Suspends ground detection for time seconds: with 0.2, the jump-end flags clear after 0.1
	/// seconds and checks resume 0.1 seconds after that.
	/// </summary>
	public IEnumerator WaitCheckGround(float time)
	{
		needCheckGround = false;
		yield return new WaitForSeconds(0.1f);
		playerAnimator.SetBool(JumpingEnd, false);
		playerAnimator.SetBool(DoubleJumpingEnd, false);
		yield return new WaitForSeconds(time - 0.1f);
		needCheckGround = true;
	}

	/// <summary>
	/// Called while fire is held; it does nothing during skills, stops firing while reloading or
	/// when the weapon's ammo count is zero, and cancels when the magazine is empty.
	/// </summary>
	public void InputAttack()
	{
		if (inputBlock || GameGuideManager.isGuiding || stateInfo.IsName(SkillState) || roleState == RoleState.skilling)
		{
			return;
		}
		if (stateInfo.IsName(ReloadState) || roleState == RoleState.reloading)
		{
			isAttacking = false;
			if (bullet4)
			{
				bullet4 = null;
			}
		}
		else if (primaryWeaponBulletIsReady)
		{
			// An ammo count of zero means the weapon has nothing left, so no shot starts.
			if (dyBullet_primary.count == 0)
			{
				isAttacking = false;
				if (bullet4)
				{
					bullet4 = null;
				}
			}
			else
			{
				if (Data.PrimaryWeapon.BulletCount == 0)
				{
					InputAttackCancel();
					return;
				}
				isAttacking = true;
				// A back attack keeps its mode and only clears the aiming flags; the other
				// branches set exactly one mode from the current role or animator state, and a
				// shot from idle clears all four.
				if (backAttack)
				{
					playerAnimator.SetBool(AttackingUp, false);
					playerAnimator.SetBool(AttackingNormal, false);
					playerAnimator.SetBool(AttackingBelow, false);
					playerAnimator.SetBool(AttackingAbove, false);
					playerAnimator.SetBool(AttackingLying, false);
					playerAnimator.SetBool(AttackingRunning, false);
				}
				else if (roleState == RoleState.idle || stateInfo.IsName(JumpEndState))
				{
					runAttack = false;
					jumpAttack = false;
					backAttack = false;
					lyingAttack = false;
				}
				else if (roleState == RoleState.jumping)
				{
					runAttack = false;
					backAttack = false;
					jumpAttack = true;
					lyingAttack = false;
					playerAnimator.SetBool(AttackingUp, false);
					playerAnimator.SetBool(AttackingNormal, false);
					playerAnimator.SetBool(AttackingBelow, false);
					playerAnimator.SetBool(AttackingAbove, false);
					playerAnimator.SetBool(AttackingLying, false);
					playerAnimator.SetBool(AttackingRunning, false);
				}
				else if (stateInfo.IsName(RunState) || playerAnimator.GetBool(Running))
				{
					runAttack = true;
					backAttack = false;
					jumpAttack = false;
					lyingAttack = false;
					playerAnimator.SetBool(AttackingUp, false);
					playerAnimator.SetBool(AttackingNormal, false);
					playerAnimator.SetBool(AttackingBelow, false);
					playerAnimator.SetBool(AttackingAbove, false);
					playerAnimator.SetBool(AttackingLying, false);
					playerAnimator.SetBool(AttackingRunning, true);
				}
				else if (stateInfo.IsName(LyingState) || playerAnimator.GetBool(Lying))
				{
					runAttack = false;
					backAttack = false;
					jumpAttack = false;
					lyingAttack = true;
					attackDirection = AttackDirection.AttackDirection_Lying;
					playerAnimator.SetBool(AttackingUp, false);
					playerAnimator.SetBool(AttackingNormal, false);
					playerAnimator.SetBool(AttackingBelow, false);
					playerAnimator.SetBool(AttackingAbove, false);
					playerAnimator.SetBool(AttackingLying, true);
					playerAnimator.SetBool(AttackingRunning, false);
				}
				Attack();
			}
		}
	}

	/// <summary>
	/// Called when fire is released; clears every attack flag and aiming animator flag, then
	/// releases a gun-6 charge as a shot the same way Idle does.
	/// </summary>
	public void InputAttackCancel()
	{
		isAttacking = false;
		runAttack = false;
		backAttack = false;
		jumpAttack = false;
		lyingAttack = false;
		isAttacking = false;
		playerAnimator.SetBool(AttackingUp, false);
		playerAnimator.SetBool(AttackingNormal, false);
		playerAnimator.SetBool(AttackingBelow, false);
		playerAnimator.SetBool(AttackingAbove, false);
		playerAnimator.SetBool(AttackingBack, false);
		playerAnimator.SetBool(AttackingLying, false);
		playerAnimator.SetBool(AttackingRunning, false);
		if (bullet4 && Time.time - bullet4StartTime >= 0.5f)
		{
			bullet4 = null;
		}
		if (bullet6Charging)
		{
			primaryWeaponBulletIsReady = false;
			primaryWeaponAttackStartTime = Time.time;
			primaryWeaponPreReloadStartTime = 0f;
			Data.PrimaryWeapon.BulletCount -= Data.PrimaryWeapon.PerBulletCount;
			if ((float)Data.PrimaryWeapon.BulletCount / (float)Data.PrimaryWeapon.MaxBulletCount <= 0.15f && !lowBullet.activeSelf)
			{
				lowBullet.SetActive(true);
			}
			if (Data.PrimaryWeapon.BulletCount <= 0)
			{
				Data.PrimaryWeapon.BulletCount = 0;
				lowBullet.SetActive(false);
				StartCoroutine(ReloadAnimation());
				GameAudioManager.PlayBGM("reload");
			}
			bullet6Charging = false;
			bullet6Charge = null;
			Transform bullet = playerSpawnPool.Spawn("Bullet" + bulletId);
			BulletCtrl bulletCtrl = bullet.GetComponent<BulletCtrl>();
			if (stateInfo.IsName(JumpStartState) || stateInfo.IsName(JumpLoopState) || stateInfo.IsName(JumpFallState) || stateInfo.IsName(DoubleJumpState))
			{
				bullet.position = jumpingShootPos[stGun_primary.gun - 1].position;
			}
			else
			{
				bullet.position = normalShootPos[stGun_primary.gun - 1].position;
			}
			bulletCtrl.Build(attackAngle, "BulletExplosion" + bulletId, Time.time - bullet6ChargeStartTime);
			if (bullet6ChargeAudio)
			{
				UnityEngine.Object.Destroy(bullet6ChargeAudio.gameObject);
			}
		}
	}

	/// <summary>
	/// Fires one primary shot: spends ammo (except gun 6, which pays on release), refreshes the
	/// ammo display, aims at the target, then spawns the bullet or starts the charge.
	/// </summary>
	private void Attack()
	{
		// While a gun-6 charge is alive, further presses do nothing.
		if (stGun_primary.gun == 6 && bullet6Charge)
		{
			return;
		}
		bulletId = Data.PrimaryWeapon.ID;
		if (stGun_primary.gun != 6)
		{
			primaryWeaponBulletIsReady = false;
			primaryWeaponAttackStartTime = Time.time;
			primaryWeaponPreReloadStartTime = 0f;
			Data.PrimaryWeapon.BulletCount -= Data.PrimaryWeapon.PerBulletCount;
			if ((float)Data.PrimaryWeapon.BulletCount / (float)Data.PrimaryWeapon.MaxBulletCount <= 0.15f && !lowBullet.activeSelf)
			{
				lowBullet.SetActive(true);
			}
			if (Data.PrimaryWeapon.BulletCount <= 0)
			{
				Data.PrimaryWeapon.BulletCount = 0;
				lowBullet.SetActive(false);
				StartCoroutine(ReloadAnimation());
				GameAudioManager.PlayBGM("reload");
			}
		}
		// The HUD shows the magazine and, as reserve, the count minus the magazine size when the
		// count is at least that size, else 0; a count of 70 with size 30 shows 40.
		if (dyBullet_primary.count >= Data.PrimaryWeapon.MaxBulletCount)
		{
			MainGameUIManager.Instance.UpdatePrimaryWeaponBulletCount(Data.PrimaryWeapon.BulletCount, dyBullet_primary.count - Data.PrimaryWeapon.MaxBulletCount);
		}
		else
		{
			MainGameUIManager.Instance.UpdatePrimaryWeaponBulletCount(Data.PrimaryWeapon.BulletCount, 0);
		}
		attackAngle = 0f;
		target = null;
		FindTarget();
		if (target != null)
		{
			if (!lyingAttack)
			{
				// Aiming uses the target only when it is in front of the player's center; the
				// angle comes from absolute offsets, so it lies between 0 and 90 before the side
				// and sign are applied.
				if ((curDirection == PlayerDirection.left && target.position.x <= center.position.x) || (curDirection == PlayerDirection.right && target.position.x >= center.position.x))
				{
					// A target 3 right and 3 below while facing right gives 45 degrees, Below,
					// then -45; the same offsets while facing left give 180 - 45 = 135, then -135.
					attackAngle = Mathf.Atan2(Mathf.Abs(target.position.y - center.position.y), Mathf.Abs(target.position.x - center.position.x)) * Mathf.Rad2Deg;
					if (attackAngle >= 0f && attackAngle < 30f)
					{
						attackDirection = AttackDirection.AttackDirection_Normal;
					}
					else if (attackAngle >= 30f && attackAngle < 60f)
					{
						attackDirection = ((target.position.y > center.position.y) ? AttackDirection.AttackDirection_Above : AttackDirection.AttackDirection_Below);
					}
					else
					{
						attackDirection = ((target.position.y > center.position.y) ? AttackDirection.AttackDirection_Up : AttackDirection.AttackDirection_Below);
					}
					if (curDirection == PlayerDirection.left)
					{
						attackAngle = 180f - attackAngle;
					}
					if (target.position.y < center.position.y)
					{
						attackAngle = 0f - attackAngle;
					}
					// A target within 0.5 on both axes is shot horizontally, replacing the angle
					// just computed.
					if (Mathf.Abs(target.position.y - center.position.y) <= 0.5f && Mathf.Abs(target.position.x - center.position.x) <= 0.5f)
					{
						attackDirection = AttackDirection.AttackDirection_Normal;
						attackAngle = ((curDirection != PlayerDirection.left) ? 0f : 180f);
					}
				}
				else if (Mathf.Abs(target.position.x - center.position.x) <= MCollider.bounds.size.x && target.position.y >= center.position.y + MCollider.bounds.size.y)
				{
					// A target behind the center but within one collider width in x and at least
					// one collider height above the center is shot straight up.
					attackDirection = AttackDirection.AttackDirection_Up;
					attackAngle = 90f;
				}
				else
				{
					attackDirection = AttackDirection.AttackDirection_None;
					attackAngle = ((curDirection != PlayerDirection.left) ? 0f : 180f);
				}
			}
			else
			{
				attackDirection = AttackDirection.AttackDirection_None;
				attackAngle = ((curDirection != PlayerDirection.left) ? 0f : 180f);
			}
		}
		else
		{
			attackDirection = AttackDirection.AttackDirection_None;
			attackAngle = ((curDirection != PlayerDirection.left) ? 0f : 180f);
		}
		// Gun 4 keeps a single bullet alive and gun 6 starts a charge; neither sets aiming
		// animator flags or a muzzle flash here.
		if (stGun_primary.gun == 4 || stGun_primary.gun == 6)
		{
			if (stGun_primary.gun == 4)
			{
				if (!bullet4)
				{
					Transform bullet = playerSpawnPool.Spawn("Bullet" + bulletId);
					bullet4 = bullet;
					BulletCtrl bulletCtrl = bullet.GetComponent<BulletCtrl>();
					if (jumpAttack)
					{
						bullet.position = jumpingShootPos[stGun_primary.gun - 1].position;
					}
					else
					{
						bullet.position = normalShootPos[stGun_primary.gun - 1].position;
					}
					bulletCtrl.Build(attackAngle, "BulletExplosion" + bulletId);
				}
			}
			else if (stGun_primary.gun == 6)
			{
				bullet6Charging = true;
				bullet6Charge = playerSpawnPool.Spawn("BulletCharge" + bulletId);
				bullet6ChargeStartTime = Time.time;
				bullet6ChargeAudio = GameAudioManager.PlayLoopBGM("attack6_charge");
			}
		}
		else
		{
			// Run and back attacks always fire horizontally; standing shots raise exactly one
			// aiming flag for attackDirection, with None treated as Normal.
			if (!jumpAttack && !lyingAttack)
			{
				if (runAttack)
				{
					playerAnimator.SetBool(AttackingRunning, true);
					attackDirection = AttackDirection.AttackDirection_Normal;
					attackAngle = ((curDirection != PlayerDirection.left) ? 0f : 180f);
				}
				else if (backAttack)
				{
					playerAnimator.SetBool(AttackingBack, true);
					attackDirection = AttackDirection.AttackDirection_Normal;
					attackAngle = ((curDirection != PlayerDirection.left) ? 0f : 180f);
				}
				else
				{
					switch (attackDirection)
					{
					case AttackDirection.AttackDirection_None:
					case AttackDirection.AttackDirection_Normal:
						playerAnimator.SetBool(AttackingUp, false);
						playerAnimator.SetBool(AttackingBack, false);
						playerAnimator.SetBool(AttackingRunning, false);
						playerAnimator.SetBool(AttackingNormal, true);
						playerAnimator.SetBool(AttackingBelow, false);
						playerAnimator.SetBool(AttackingAbove, false);
						playerAnimator.SetBool(AttackingLying, false);
						playerAnimator.SetBool(AttackingRunning, false);
						break;
					case AttackDirection.AttackDirection_Up:
						playerAnimator.SetBool(AttackingUp, true);
						playerAnimator.SetBool(AttackingNormal, false);
						playerAnimator.SetBool(AttackingBelow, false);
						playerAnimator.SetBool(AttackingAbove, false);
						playerAnimator.SetBool(AttackingLying, false);
						playerAnimator.SetBool(AttackingRunning, false);
						break;
					case AttackDirection.AttackDirection_Above:
						playerAnimator.SetBool(AttackingUp, false);
						playerAnimator.SetBool(AttackingNormal, false);
						playerAnimator.SetBool(AttackingBelow, false);
						playerAnimator.SetBool(AttackingAbove, true);
						playerAnimator.SetBool(AttackingLying, false);
						playerAnimator.SetBool(AttackingRunning, false);
						break;
					case AttackDirection.AttackDirection_Below:
						playerAnimator.SetBool(AttackingUp, false);
						playerAnimator.SetBool(AttackingNormal, false);
						playerAnimator.SetBool(AttackingBelow, true);
						playerAnimator.SetBool(AttackingAbove, false);
						playerAnimator.SetBool(AttackingLying, false);
						playerAnimator.SetBool(AttackingRunning, false);
						break;
					}
				}
			}
			Transform bullet = playerSpawnPool.Spawn("Bullet" + bulletId);
			BulletCtrl bulletCtrl = bullet.GetComponent<BulletCtrl>();
			if (jumpAttack)
			{
				bullet.position = jumpingShootPos[stGun_primary.gun - 1].position;
			}
			else
			{
				// The muzzle flash is spawned only for shots off the jump; it is tilted by the
				// attack angle and mirrored in z when facing left.
				Transform fireEffect = playerSpawnPool.Spawn("Effect_PlayerFire");
				bullet.position = normalShootPos[stGun_primary.gun - 1].position;
				fireEffect.localPosition = normalShootPos[stGun_primary.gun - 1].position;
				if (curDirection == PlayerDirection.right)
				{
					fireEffect.localEulerAngles = new Vector3(0f - attackAngle, (float)curDirection * 90f, 0f);
					fireEffect.localScale = Vector3.one;
				}
				else
				{
					fireEffect.localEulerAngles = new Vector3(attackAngle, (float)curDirection * 90f, 0f);
					fireEffect.localScale = new Vector3(1f, 1f, -1f);
				}
			}
			bulletCtrl.Build(attackAngle, "BulletExplosion" + bulletId);
		}
	}

	/// <summary>
	/// Keeps the current target unless it is dead, inactive, ignored, or more than 5 units away in
	/// x or 4 in y, then asks LevelManager for the nearest target; does nothing before the game
	/// begins.
	/// </summary>
	private void FindTarget()
	{
		if (!LevelManager.gameIsBegin)
		{
			return;
		}
		if (target)
		{
			// A target transform is a child whose parent carries either EnemyAIData (tagged Enemy)
			// or SceneObjectBase (tagged Wall).
			if (target.parent.tag.Equals("Enemy"))
			{
				EnemyAIData enemyData = target.parent.GetComponent<EnemyAIData>();
				if (enemyData.isDead || !enemyData.gameObject.activeSelf || enemyData.isIngoreTarget || enemyData.distanceX > 5f || enemyData.distanceY > 4f)
				{
					enemyData.OnTargetLost();
					target = LevelManager.Instance.GetNearestTarget(base.transform.position);
				}
			}
			else if (target.parent.tag.Equals("Wall"))
			{
				SceneObjectBase sceneObject = target.parent.GetComponent<SceneObjectBase>();
				if (sceneObject.isDestroyed || sceneObject.distanceX > 5f || sceneObject.distanceY > 4f)
				{
					sceneObject.OnTargetLost();
					target = LevelManager.Instance.GetNearestTarget(base.transform.position);
				}
			}
		}
		else
		{
			target = LevelManager.Instance.GetNearestTarget(base.transform.position);
		}
		attackAngle = 0f;
		if (target != null)
		{
			// When the target changes, the new one gets OnTarget and the previous one
			// OnTargetLost.
			if (target != lastTarget)
			{
				EnemyAIData newEnemy = target.parent.GetComponent<EnemyAIData>();
				if (newEnemy)
				{
					newEnemy.OnTarget();
				}
				else
				{
					SceneObjectBase newSceneObject = target.parent.GetComponent<SceneObjectBase>();
					if (newSceneObject)
					{
						newSceneObject.OnTarget();
					}
				}
				if (lastTarget)
				{
					EnemyAIData lastEnemy = lastTarget.parent.GetComponent<EnemyAIData>();
					if (lastEnemy)
					{
						lastEnemy.OnTargetLost();
					}
					else
					{
						SceneObjectBase lastSceneObject = lastTarget.parent.GetComponent<SceneObjectBase>();
						if (lastSceneObject)
						{
							lastSceneObject.OnTargetLost();
						}
					}
				}
			}
			lastTarget = target;
		}
		else
		{
			lastTarget = null;
		}
	}

	/// <summary>
	/// Per-frame ammo bookkeeping: ends the primary fire cooldown, then runs the pre-reload delay
	/// and the reload timer for the primary and assistant weapons, fills the magazine and updates
	/// the HUD progress bars.
	/// </summary>
	private void BulletManager()
	{
		if (dyBullet_primary.count > 0)
		{
			// With AttackSpeed 0.3, a shot at t = 10.0 makes firing possible again at t = 10.3.
			if (!primaryWeaponBulletIsReady && Time.time - primaryWeaponAttackStartTime >= Data.PrimaryWeapon.AttackSpeed)
			{
				primaryWeaponBulletIsReady = true;
				primaryWeaponAttackStartTime = 0f;
			}
			// A reload starts once the cooldown is over and either the magazine is empty or it is
			// not full while the count still covers a full magazine.
			if (primaryWeaponAttackStartTime == 0f && (Data.PrimaryWeapon.BulletCount == 0 || (Data.PrimaryWeapon.BulletCount != Data.PrimaryWeapon.MaxBulletCount && dyBullet_primary.count >= Data.PrimaryWeapon.MaxBulletCount)))
			{
				if (primaryWeaponPreReloadStartTime == 0f)
				{
					primaryWeaponPreReloadStartTime = Time.time;
				}
				if (Time.time - primaryWeaponPreReloadStartTime >= preReloadTime)
				{
					if (primaryWeaponReloadStartTime == 0f)
					{
						primaryWeaponReloadStartTime = Time.time;
					}
					// Progress is elapsed reload time over ReloadTime, so 1 of 2 seconds shows
					// 0.5.
					MainGameUIManager.Instance["primaryAttackReload"].Set((Time.time - primaryWeaponReloadStartTime) / Data.PrimaryWeapon.ReloadTime);
					if (Time.time - primaryWeaponReloadStartTime >= Data.PrimaryWeapon.ReloadTime)
					{
						if (dyBullet_primary.count >= Data.PrimaryWeapon.MaxBulletCount)
						{
							// Refill example: count 100 and a 30-round magazine with 10 left: the
							// count drops by 20 to 80, and since 80 is at least 30 the magazine
							// becomes 30. With count 40 it drops to 20; gun types other than 1
							// then load only 20, while gun type 1 loads a full magazine.
							dyBullet_primary.count -= Data.PrimaryWeapon.MaxBulletCount - Data.PrimaryWeapon.BulletCount;
							if (dyBullet_primary.count < Data.PrimaryWeapon.MaxBulletCount && stGun_primary.gun != 1)
							{
								Data.PrimaryWeapon.BulletCount = dyBullet_primary.count;
							}
							else
							{
								Data.PrimaryWeapon.BulletCount = Data.PrimaryWeapon.MaxBulletCount;
							}
							MainGameUIManager.Instance.UpdatePrimaryWeaponBulletCount(Data.PrimaryWeapon.BulletCount, dyBullet_primary.count - Data.PrimaryWeapon.MaxBulletCount);
						}
						else
						{
							// Here the count is below a full magazine, so the magazine was empty,
							// and the count is set to 0.
							dyBullet_primary.count = 0;
							MainGameUIManager.Instance.UpdatePrimaryWeaponBulletCount(0, 0);
						}
						primaryWeaponReloadStartTime = 0f;
						MainGameUIManager.Instance["primaryAttackReload"].Set(0f);
						if (lowBullet.activeSelf)
						{
							lowBullet.SetActive(false);
						}
						StopCoroutine(ReloadAnimation());
						reload.SetActive(false);
						MainGameUIManager.Instance.ButtonReadyEffect("normalattack");
					}
				}
			}
			else
			{
				// Outside the reload condition the reload timer goes back to zero, so an
				// interrupted reload starts over.
				primaryWeaponReloadStartTime = 0f;
				MainGameUIManager.Instance["primaryAttackReload"].Set(0f);
			}
		}
		else
		{
			MainGameUIManager.Instance["primaryAttackReload"].Set(0f);
		}
		// The assistant weapon follows the same refill rules without a fire-cooldown gate,
		// returning early while it waits.
		if (dyBullet_assistant.count <= 0)
		{
			MainGameUIManager.Instance["assistantAttackReload"].Set(0f);
			return;
		}
		if (Data.AssistantWeapon == null)
		{
			return;
		}
		if (Data.AssistantWeapon.BulletCount == 0 || (Data.AssistantWeapon.BulletCount != Data.AssistantWeapon.MaxBulletCount && dyBullet_assistant.count >= Data.AssistantWeapon.MaxBulletCount))
		{
			if (assistantWeaponPreReloadStartTime == 0f)
			{
				assistantWeaponPreReloadStartTime = Time.time;
			}
			if (Time.time - assistantWeaponPreReloadStartTime < preReloadTime)
			{
				return;
			}
			if (assistantWeaponReloadStartTime == 0f)
			{
				assistantWeaponReloadStartTime = Time.time;
			}
			MainGameUIManager.Instance["assistantAttackReload"].Set((Time.time - assistantWeaponReloadStartTime) / Data.AssistantWeapon.ReloadTime);
			if (Time.time - assistantWeaponReloadStartTime < Data.AssistantWeapon.ReloadTime)
			{
				return;
			}
			if (dyBullet_assistant.count >= Data.AssistantWeapon.MaxBulletCount)
			{
				dyBullet_assistant.count -= Data.AssistantWeapon.MaxBulletCount - Data.AssistantWeapon.BulletCount;
				if (dyBullet_assistant.count < Data.AssistantWeapon.MaxBulletCount && stGun_assistant.gun != 1)
				{
					Data.AssistantWeapon.BulletCount = dyBullet_assistant.count;
				}
				else
				{
					Data.AssistantWeapon.BulletCount = Data.AssistantWeapon.MaxBulletCount;
				}
				MainGameUIManager.Instance.UpdatAssistantWeaponBulletCount(Data.AssistantWeapon.BulletCount, dyBullet_assistant.count - Data.AssistantWeapon.MaxBulletCount);
			}
			else
			{
				dyBullet_assistant.count = 0;
				MainGameUIManager.Instance.UpdatAssistantWeaponBulletCount(0, 0);
			}
			assistantWeaponReloadStartTime = 0f;
			MainGameUIManager.Instance["assistantAttackReload"].Set(0f);
			MainGameUIManager.Instance.ButtonReadyEffect("specialattack");
		}
		else
		{
			assistantWeaponReloadStartTime = 0f;
			MainGameUIManager.Instance["assistantAttackReload"].Set(0f);
		}
	}

	/// <summary>
	/// Blinks the reload indicator every 0.1 seconds for the pre-reload delay plus ReloadTime, so
	/// 0.5 + 2 = 2.5 seconds is about 25 toggles; meanwhile the role is reloading unless jumping,
	/// and InputAttack will not fire.
	/// </summary>
	private IEnumerator ReloadAnimation()
	{
		isReloading = true;
		float startTime = Time.time;
		bool state = true;
		if (roleState != RoleState.jumping)
		{
			roleState = RoleState.reloading;
		}
		GameAudioManager.PlayBGM("reload");
		while (Time.time - startTime <= preReloadTime + Data.PrimaryWeapon.ReloadTime)
		{
			reload.SetActive(state);
			state = !state;
			yield return new WaitForSeconds(0.1f);
		}
		// Returns to idle only if the role has not switched to jumping or skilling in the
		// meantime.
		if (roleState != RoleState.jumping && roleState != RoleState.skilling)
		{
			roleState = RoleState.idle;
		}
		isReloading = false;
	}

	/// <summary>
	/// Allowed only while idle and not reloading; Idle runs first so a pending gun-6 charge is
	/// fired with the outgoing weapon before the swap.
	/// </summary>
	public void ChangeWeapon()
	{
		if (roleState != RoleState.idle || isReloading)
		{
			return;
		}
		Idle();
		// Gun, ammo record and weapon data are swapped as pairs, so each slot keeps matching
		// records.
		StGun stGun = stGun_primary;
		stGun_primary = stGun_assistant;
		stGun_assistant = stGun;
		DyBullet dyBullet = dyBullet_primary;
		dyBullet_primary = dyBullet_assistant;
		dyBullet_assistant = dyBullet;
		weapons.GetChild(Data.PrimaryWeapon.ID - 1).gameObject.SetActive(false);
		GameDataWeapon primaryWeapon = Data.PrimaryWeapon;
		Data.PrimaryWeapon = Data.AssistantWeapon;
		Data.AssistantWeapon = primaryWeapon;
		curWeaponData = Data.PrimaryWeapon;
		// Both speeds are recomputed from a base of 0.09 times the new weapon's factors.
		attackingMovementSpeed = 0.09f * CurWeaponData.AttackingMovementSpeed;
		noAttackingMovementSpeed = 0.09f * CurWeaponData.MovementSpeed;
		UpdateMovementSpeed();
		// All fire and reload timers restart, so a reload of the old primary does not carry over.
		primaryWeaponAttackStartTime = 0f;
		primaryWeaponReloadStartTime = 0f;
		assistantWeaponReloadStartTime = 0f;
		primaryWeaponPreReloadStartTime = 0f;
		assistantWeaponPreReloadStartTime = 0f;
		weapons.GetChild(Data.PrimaryWeapon.ID - 1).gameObject.SetActive(true);
		MainGameUIManager.Instance["primaryAttackReload"].Set(0f);
		MainGameUIManager.Instance["primaryAttackIcon"].Set("weapon" + curPlayer.Data.PrimaryWeapon.ID);
		// The ammo display follows BulletManager's refill rule: below a full magazine, and not gun
		// type 1, the count itself is shown with no reserve.
		if (dyBullet_primary.count < Data.PrimaryWeapon.MaxBulletCount && stGun_primary.gun != 1)
		{
			MainGameUIManager.Instance.UpdatePrimaryWeaponBulletCount(dyBullet_primary.count, 0);
		}
		else
		{
			MainGameUIManager.Instance.UpdatePrimaryWeaponBulletCount(Data.PrimaryWeapon.BulletCount, dyBullet_primary.count - Data.PrimaryWeapon.MaxBulletCount);
		}
		if (dyBullet_assistant.count < Data.AssistantWeapon.MaxBulletCount && stGun_assistant.gun != 1)
		{
			MainGameUIManager.Instance.UpdatAssistantWeaponBulletCount(dyBullet_assistant.count, 0);
		}
		else
		{
			MainGameUIManager.Instance.UpdatAssistantWeaponBulletCount(Data.AssistantWeapon.BulletCount, dyBullet_assistant.count - Data.AssistantWeapon.MaxBulletCount);
		}
		MainGameUIManager.Instance["assistantAttackReload"].Set(0f);
		MainGameUIManager.Instance["assistantAttackIcon"].Set("weapon" + curPlayer.Data.AssistantWeapon.ID);
		GameAudioManager.PlayBGM("reload");
		playerAnimator.SetInteger(GunType, stGun_primary.gun);
	}

	/// <summary>
	/// Throws a grenade unless dead, blocked, guiding or already used; on the ground only the throw
	/// animation starts and GrenadeEvent spawns the grenade, while in the air GrenadeEvent runs at
	/// once.
	/// </summary>
	public void Grenade()
	{
		if (isDead || inputBlock || GameGuideManager.isGuiding || skillBlock || grenadeBlock)
		{
			return;
		}
		isSkilling = true;
		if (!stateInfo.IsName(JumpStartState) && !stateInfo.IsName(JumpLoopState) && !stateInfo.IsName(JumpFallState) && !stateInfo.IsName(DoubleJumpState))
		{
			playerAnimator.SetBool(Grenading, true);
		}
		else
		{
			isSkilling = false;
			GrenadeEvent();
		}
		// This method never clears grenadeBlock, so later calls return at once while it stays set.
		grenadeBlock = true;
		roleState = RoleState.skilling;
		MainGameUIManager.Instance.UseGrenade();
		GameAudioManager.PlayBGM(base.name + "_skill");
	}

	public void GrenadeEvent()
	{
		Transform grenade = playerSpawnPool.Spawn("Grenade");
		// The grenade spawns at the jumping hand position in jump states, otherwise at the ground
		// position.
		grenade.position = ((!stateInfo.IsName(JumpStartState) && !stateInfo.IsName(JumpLoopState) && !stateInfo.IsName(JumpFallState) && !stateInfo.IsName(DoubleJumpState)) ? normalGrenadePos.position : jumpingGrenadePos.position);
		grenade.GetComponent<Grenade>().Build();
	}

	public void GrenadeCancelEvent()
	{
		roleState = RoleState.idle;
		playerAnimator.SetBool(Grenading, false);
		isSkilling = false;
	}

	/// <summary>
	/// Camera shakes are skipped while the player is shown by a UI screen.
	/// </summary>
	public void SkillStartShake()
	{
		if (!PlayerControllerBase.isShowByUI)
		{
			LevelManager.Instance.sceneCamera.StartShake(10f, 0.1f);
		}
	}

	public void SkillStopShake()
	{
		if (!PlayerControllerBase.isShowByUI)
		{
			LevelManager.Instance.sceneCamera.StopShake();
		}
	}

	public GameDataWeapon CurWeaponData
	{
		get
		{
			return curWeaponData;
		}
		set
		{
			curWeaponData = value;
		}
	}

	/// <summary>
	/// Returns 0 on a miss and at least 1 on a hit; with dodge 10 and HitRating 2 a hit needs a
	/// roll of at most 100 - 20 / 20 = 99.
	/// </summary>
	public float GetRealAttackDamage(DAMAGE_TYPE_ENUM damageType, float enemyDefense, float enemyDodge, out bool isCrticalStrike)
	{
		if (UnityEngine.Random.Range(0f, 100f) <= 100f - (10f + enemyDodge) / (10f * CurWeaponData.HitRating))
		{
			float damage = 0f;
			// Damage types other than normal multiply the weapon damage by 10.
			float weaponDamage = ((damageType == DAMAGE_TYPE_ENUM.damage_type_normal) ? CurWeaponData.AttackDamage : (10f * CurWeaponData.AttackDamage));
			float attackModeBonus = 1f;
			float critBonus = 0f;
			if (runAttack)
			{
				attackModeBonus = CurWeaponData.AttackDamageBonus_Forward;
				critBonus = CurWeaponData.CrticalStrikeBonus_Forward;
			}
			else if (backAttack)
			{
				attackModeBonus = CurWeaponData.AttackDamageBonus_Backward;
				critBonus = CurWeaponData.CrticalStrikeBonus_Backward;
			}
			else if (jumpAttack)
			{
				attackModeBonus = CurWeaponData.AttackDamageBonus_Jump;
				critBonus = CurWeaponData.CrticalStrikeBonus_Jump;
			}
			else if (lyingAttack)
			{
				attackModeBonus = CurWeaponData.AttackDamageBonus_Squat;
				critBonus = CurWeaponData.CrticalStrikeBonus_Squat;
			}
			else
			{
				attackModeBonus = CurWeaponData.AttackDamageBonus_Normal;
				critBonus = CurWeaponData.CrticalStrikeBonus_Normal;
			}
			// Example with no crit and spread 1: weapon damage 50, defense 0 and lethality 20 give
			// 100 * 50 / 100 + 5 = 55, and a mode bonus of 1.2 makes 66.
			float lethalityBonus = (CurWeaponData.Lethality - enemyDefense) / 4f;
			// Spread is a random factor of 1 plus or minus 5 / Stability, so Stability 50 gives
			// 0.9 to 1.1.
			float spread = 1f + UnityEngine.Random.Range(-5f / CurWeaponData.Stability, 5f / CurWeaponData.Stability);
			// Crit chance in percent is CrticalStrike * 0.15 * (1 + mode crit bonus), so 20 with
			// no bonus gives 3 percent; a crit multiplies by 1.2 plus CrticalStrikeDamage percent.
			isCrticalStrike = UnityEngine.Random.Range(0f, 100f) <= CurWeaponData.CrticalStrike * 0.15f * (1f + critBonus);
			float critFactor = (isCrticalStrike ? (1.2f + CurWeaponData.CrticalStrikeDamage * 0.01f) : 1f);
			damage = (100f * weaponDamage / (100f + enemyDefense) + lethalityBonus) * spread * critFactor;
			damage *= attackModeBonus;
			damage = ((damage <= 1f) ? 1f : damage);
			return damage;
		}
		isCrticalStrike = false;
		return 0f;
	}

	private void UpdateMovementSpeed()
	{
		movementSpeed = ((!isAttacking) ? noAttackingMovementSpeed : attackingMovementSpeed);
	}

	/// <summary>
	/// Ignores hits before the game begins, after it ends, when dead, while invincibility time
	/// remains, and while the player is using a skill.
	/// </summary>
	public void TakeDamage(float damage, DAMAGE_TYPE_ENUM damageType)
	{
		if (!LevelManager.gameIsBegin || LevelManager.gameIsOver || isDead || Data.Hp <= 0 || (invincible && invincibleTime > 0f))
		{
			return;
		}
		if (roleState != RoleState.skilling)
		{
			// Random.Range(1, 101) returns 1 to 100, so Dodge 10 makes 10 of 100 rolls a miss.
			if (UnityEngine.Random.Range(1, 101) > Data.Dodge)
			{
				// Defense cuts damage by D / (D + 100): 30 damage against Defense 100 becomes 15;
				// a result truncated below 1 is raised to 1.
				int finalDamage = (int)(damage * (1f - Data.Defense / (Data.Defense + 100f)));
				if (finalDamage <= 0)
				{
					finalDamage = 1;
				}
				FontCreate.Instance.ShowNumber(finalDamage, FONT_TYPE_ENUM.font_type_playerTakeDamageNumber, base.gameObject);
				Data.Hp -= finalDamage;
				if (Data.Hp < 0)
				{
					Data.Hp = 0;
				}
				hpBar.UpdateHp((float)Data.Hp / (float)Data.MaxHp);
				MainGameUIManager.Instance.UpdateTatget3((float)Data.Hp / (float)Data.MaxHp);
				if (Data.Hp <= 0)
				{
					Die();
				}
			}
			else
			{
				FontCreate.Instance.ShowMiss(base.gameObject);
			}
		}
	}

	/// <summary>
	/// Runs once per life: mutes the music, plays one of death_player1 to death_player3, keeps the
	/// dead trigger for Reborn and switches the level to waiting, which stops FixedUpdate movement.
	/// </summary>
	public void Die(DeadTrigger _deadTrigger = null)
	{
		if (!isDead)
		{
			GameAudioManager.bgm.mute = true;
			GameAudioManager.PlayBGM("death_player" + UnityEngine.Random.Range(1, 4));
			isDead = true;
			deadTrigger = _deadTrigger;
			hpBar.gameObject.SetActive(false);
			Data.Hp = 0;
			playerAnimator.SetTrigger(Dying);
			// Ammo records are saved only for ids above 3.
			if (dyBullet_primary.id > 3)
			{
				LocalDataService.UpdateDyBullet(dyBullet_primary);
			}
			if (dyBullet_assistant.id > 3)
			{
				LocalDataService.UpdateDyBullet(dyBullet_assistant);
			}
			LevelManager.Instance.dieTime = Time.time;
			LevelManager.Instance.GameState = Game_State_Enum.S_Waiting;
		}
	}

	/// <summary>
	/// Restores full HP and the playing state; the position comes from the dead trigger's reborn
	/// point, or from the pre-jump position if the player died in the air, and otherwise stays
	/// where it is.
	/// </summary>
	public void Reborn()
	{
		isDead = false;
		playerAnimator.SetTrigger(Reviceing);
		Idle();
		Data.Hp = Data.MaxHp;
		hpBar.gameObject.SetActive(true);
		hpBar.UpdateHp(1f);
		MainGameUIManager.Instance.UpdateTatget3(1f);
		// Reborn clears invincibility.
		invincible = false;
		invincibleTime = 0f;
		if (deadTrigger != null)
		{
			base.transform.position = deadTrigger.rebornPos.position;
			deadTrigger = null;
		}
		else if (!m_ColliderButtom)
		{
			base.transform.position = tempPosBeforeJump;
		}
		LevelManager.Instance.sceneManager.leftAirWall.RePosition();
		Transform rebornEffect = playerSpawnPool.Spawn("Effect_ReBorn");
		rebornEffect.position = base.transform.position;
		LevelManager.Instance.GameState = Game_State_Enum.S_Playing;
		GameAudioManager.bgm.mute = false;
	}

	/// <summary>
	/// rate is a fraction of MaxHp: 0.25 of 200 adds 50, capped at MaxHp.
	/// </summary>
	public void AddHp(float rate)
	{
		Data.Hp += (int)((float)Data.MaxHp * rate);
		if (Data.Hp >= Data.MaxHp)
		{
			Data.Hp = Data.MaxHp;
		}
		Transform addHpEffect = LevelManager.Instance.enemySpawnPool.Spawn("Effect_AddHp");
		addHpEffect.position = base.transform.position;
		hpBar.UpdateHp((float)Data.Hp / (float)Data.MaxHp);
		MainGameUIManager.Instance.UpdateTatget3((float)Data.Hp / (float)Data.MaxHp);
	}

	/// <summary>
	/// Launches the player upward with input blocked and the role set to stunning; CheckIsOnGround
	/// lifts the block on the first landing after the 0.4-second window.
	/// </summary>
	public void KnockedIntoTheAir()
	{
		inputBlock = true;
		StopCoroutine("WaitCheckGround");
		needCheckGround = false;
		tempConveyerBeltSpeed = 0f;
		StartCoroutine("WaitCheckGround", 0.4f);
		roleState = RoleState.stunning;
		MRigidbody.velocity = new Vector3(MRigidbody.velocity.x, 0f, MRigidbody.velocity.z);
		MRigidbody.AddForce(Vector3.up * 7.5f, ForceMode.Impulse);
	}

	public void BackwordByCollision(Vector3 force)
	{
		MRigidbody.velocity = Vector3.zero;
		// The push is scaled by minus the numeric value of curDirection, so it points against the
		// facing sign.
		MRigidbody.AddForce(force * (float)(-(int)curDirection), ForceMode.Impulse);
	}

	/// <summary>
	/// Makes the player ignore damage for time seconds; InvincibleTime ends it.
	/// </summary>
	public void Invincible(float time, bool needInvincibleEffect = false)
	{
		invincible = true;
		invincibleTime = time;
	}

	/// <summary>
	/// Waits until time seconds have passed, checking at the end of each frame.
	/// </summary>
	private IEnumerator InvincibleEffect(float time)
	{
		float invincibleEffectStartTime = Time.time;
		while (Time.time - invincibleEffectStartTime <= time)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Counts down by frame time, so 2 seconds at 60 frames per second run out after about 120
	/// frames.
	/// </summary>
	private void InvincibleTime()
	{
		if (invincible && invincibleTime > 0f)
		{
			invincibleTime -= Time.deltaTime;
			if (invincibleTime <= 0f)
			{
				invincibleTime = 0f;
				invincible = false;
			}
		}
	}

	public void TemporaryIncreaseJumpForce(float time, float _jumpForce)
	{
		StartCoroutine(TemporaryIncreaseJumpForceYield(time, _jumpForce));
	}

	/// <summary>
	/// Each boost takes back what it added to jumpForce when it ends, so once overlapping boosts
	/// have all ended, jumpForce is back to the value from before them.
	/// </summary>
	private IEnumerator TemporaryIncreaseJumpForceYield(float time, float _jumpForce)
	{
		float temporaryIncreaseStartTime = Time.time;
		float tempJumpForce = jumpForce;
		jumpForce = _jumpForce;
		yield return new WaitForSeconds(time);
		// For a single boost, a jumpForce of 10 raised to 15 becomes 15 - (15 - 10) = 10 when the
		// time is up.
		jumpForce -= _jumpForce - tempJumpForce;
	}

	/// <summary>
	/// Maps keyboard and mouse onto the same input methods: Space jumps, A and D move at half
	/// stick, S lies down, the left mouse button fires, G swaps weapons, Q throws a grenade, 1
	/// refills HP, 5 shakes the camera and E plays the reload blink.
	/// </summary>
	private void InputTest()
	{
		if (inputBlock)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Space))
		{
			Jump();
		}
		if (Input.GetKey(KeyCode.A))
		{
			InputJoystick(Vector2.left * 0.5f);
		}
		else if (Input.GetKey(KeyCode.D))
		{
			InputJoystick(Vector2.right * 0.5f);
		}
		else if (Input.GetKey(KeyCode.S))
		{
			InputJoystick(Vector2.down * 1f);
		}
		else
		{
			InputJoystick(Vector2.zero);
		}
		if (Input.GetMouseButton(0))
		{
			InputAttack();
		}
		else
		{
			InputAttackCancel();
		}
		if (Input.GetKeyDown(KeyCode.G))
		{
			ChangeWeapon();
		}
		if (Input.GetKeyDown(KeyCode.Q))
		{
			Grenade();
		}
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			AddHp(1f);
		}
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			LevelManager.Instance.sceneCamera.StartShake(2f, 0.25f);
		}
		if (Input.GetKeyDown(KeyCode.E))
		{
			StartCoroutine(ReloadAnimation());
		}
	}
}
