/*
 * Drives the in-game HUD: it binds touch callbacks on the listed UI buttons to player actions,
 * keeps the ammo, objective, boss health and cooldown displays in step with game state, and
 * handles the pause, restart, menu and audio-toggle buttons. OpenMainGamePanel creates the panel
 * and calls Init, which publishes the singleton, wires the buttons and fills the displays from
 * PlayerController.curPlayer, so a current player must exist before the panel opens. Most input
 * callbacks check LevelManager's game state first and forward to the current player only while
 * playing and not input-blocked. UseSkill and UseGrenade start the skill and grenade cooldowns,
 * and Update counts them down while the player's block flags are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainGameUIManager : GameCtrlBase
{

	/// <summary>
	/// 技能CD时间/秒
	/// </summary>
	private float skillCd = 30;

	/// <summary>
	/// 技能当前CD
	/// </summary>
	private float curSkillCd;

	/// <summary>
	/// 手雷CD时间/秒
	/// </summary>
	private float grenadeCd = 10;

	/// <summary>
	/// 手雷当前CD
	/// </summary>
	private float curGrenadeCd;

	private PlayerInfo playerInfo;

	private DyRole dyRole;

	/// <summary>
	/// Flipped by each Pause call that passes the state check; true while the pause panel is shown.
	/// </summary>
	private bool isPause;

	/// <summary>
	/// 需要注销的ui按钮
	/// </summary>
	public List<UI_GameBase> buttons;

	//boss 血条
	private TweenColor bosshpbartc;

	/// <summary>
	/// Set by Init, so it refers to the most recently initialised panel and stays null until one is
	/// opened; TalkingUIManager reaches the objective display through it.
	/// </summary>
	private static MainGameUIManager _instance = null;

	//-------------------------------------------------------------公共属性，函数-------------------------------------------------------

	public static MainGameUIManager Instance {
		get {
			return _instance;
		}
	}

	//打开界面
	public static GameObject OpenMainGamePanel(GameObject parent)
	{
		// Loaded through Resources, so the prefab must sit under a Resources folder at
		// UIPrefabs/MainGame/MainGamePanel; it is added under parent and renamed before its
		// component is initialised.
		var t = Resources.Load<GameObject> ("UIPrefabs/MainGame/MainGamePanel");

		var go = NGUITools.AddChild (parent, t);
		go.name = "MainGamePanel";
		var ui = go.GetComponent<MainGameUIManager>();

		// Init is called here, so the panel is fully wired by the time the caller gets the
		// GameObject back.
		ui.Init ();

		return go;
	}

	protected override void Init()
	{
		// The base set-up runs first and the singleton is published next; InitOperateButtons and
		// InitUI then both read PlayerController.curPlayer, which must already exist.
		base.Init ();
		_instance = this;
		InitOperateButtons ();
		InitUI ();
	}

	//-----------------------------------------------------------按钮初始化和相关回调函数------------------------------------------------
	/// <summary>
	/// 按钮回调函数-- 跳跃
	/// </summary>
	private void JumpClick(Vector2 localPosition)
	{
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing) {
			return;
		}
		if (PlayerController.curPlayer != null && !PlayerController.curPlayer.inputBlock) {
			PlayerController.curPlayer.Jump ();
		}
	}
	/// <summary>
	/// Only toggles the jumppress highlight, while JumpClick does the jump. Outside play the
	/// highlight is forced off, so it does not stay lit across a state change.
	/// </summary>
	private void JumpPress(Vector2 localPosition,int type)
	{
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing) {
			this["jumppress"].target.gameObject.SetActive (false);
			return;
		}
		//1 整块部分 0 press 2 越
		if (type==0 || type==2) {
			this["jumppress"].target.gameObject.SetActive (true);
		} else {
			this["jumppress"].target.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// 按钮回调函数 -- 手雷
	/// </summary>
	private void GrenadeClick(Vector2 localPosition)
	{
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing) {
			return;
		}
		// A grenade needs the cooldown counter at or below zero as well as an unblocked player.
		// UseGrenade sets the counter back to 10 seconds, and the Update loop counts it down.
		if (curGrenadeCd <= 0 && PlayerController.curPlayer != null && !PlayerController.curPlayer.inputBlock && !PlayerController.curPlayer.grenadeBlock) {
			PlayerController.curPlayer.Grenade ();
		}
	}
	private void GrenadePress(Vector2 localPosition,int type)
	{
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing) {
			this["grenadepress"].target.gameObject.SetActive (false);
			return;
		}
		//1 整块部分 0 press 2 越
		if (type==0 || type==2) {
			this["grenadepress"].target.gameObject.SetActive (true);
		} else {
			this["grenadepress"].target.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// 按钮回调函数 -- 普通攻击
	/// </summary>
	private void NormalAttackPress(Vector2 localPosition,int type)
    {
		//1 整块部分 0 press 2 越
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing) {
			// Outside play the highlight is cleared and a release (type 1) still cancels attack
			// input, so lifting a finger during a pause does not leave the player attacking.
			this["primarypress"].target.gameObject.SetActive (false);
			if (type == 1 && PlayerController.curPlayer != null)
				PlayerController.curPlayer.InputAttackCancel ();
			return;
		}
		// Press starts continuous attack input and release cancels it, so a release must always
		// follow a press or the player keeps firing; a release cancels even while input is blocked.
		bool press = type == 0 || type == 2;
		if (press) {
			if (PlayerController.curPlayer != null && !PlayerController.curPlayer.inputBlock) {
				this ["primarypress"].target.gameObject.SetActive (true);
				PlayerController.curPlayer.InputAttack ();
			}

		} else {
			if (PlayerController.curPlayer != null) {
				this ["primarypress"].target.gameObject.SetActive (false);
				PlayerController.curPlayer.InputAttackCancel ();
			}

		}
    }

	/// <summary>
	/// 按钮回调函数 -- 滑动屏幕攻击
	/// </summary>
	private void NormalAttackSlide(Vector2 localPosition,float weight)
	{
		// Dragging or hovering on the attack button re-sends attack input on each call, under the
		// same state and block checks as a press.
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing) {
			return;
		}
		if (PlayerController.curPlayer != null && !PlayerController.curPlayer.inputBlock) {
			PlayerController.curPlayer.InputAttack ();
		}
	}
		//悬停
	private void NormalAttackHover(Vector2 localPosition,float weight)
	{
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing) {
			return;
		}
		if (PlayerController.curPlayer != null && !PlayerController.curPlayer.inputBlock) {
			PlayerController.curPlayer.InputAttack ();
		}
	}

	/// <summary>
	/// 按钮回调函数 type参数代表按下还是松手 -- 奔跑
	/// </summary>
	private void JoystickPress(Vector2 position,int type)
	{
		//1 整块部分 0 press 2 越
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing) {
return;
		}
		// Types 0 and 2 count as the stick being held. Anything else is a release that zeroes
		// movement and resets all four arrows.
		bool press = type == 0 || type == 2;
		if (press) {
			if (PlayerController.curPlayer != null && !PlayerController.curPlayer.inputBlock) {
				PlayerController.curPlayer.InputJoystick (position);
				// The vertical thresholds are checked before x: a stick at (0.9, -0.4) lights only
				// down, (0.9, 0.1) lights right, and x exactly 0 inside the band lights none. The
				// lit arrow is given 1 and the others 0.4.
				if (position.y <= -0.3f) {
					this ["down"].Set (1f);
					this ["right"].Set (0.4f);
					this ["left"].Set (0.4f);
					this ["up"].Set (0.4f);
				} else if (position.y >= 0.3f) {
					this ["down"].Set (0.4f);
					this ["right"].Set (0.4f);
					this ["left"].Set (0.4f);
					this ["up"].Set (1f);
				} else {
					if (position.x > 0) {
						this ["down"].Set (0.4f);
						this ["right"].Set (1f);
						this ["left"].Set (0.4f);
						this ["up"].Set (0.4f);
					}
					else if (position.x < 0) {
						this ["down"].Set (0.4f);
						this ["right"].Set (0.4f);
						this ["left"].Set (1f);
						this ["up"].Set (0.4f);
					}
					else {
						this ["down"].Set (0.4f);
						this ["right"].Set (0.4f);
						this ["left"].Set (0.4f);
						this ["up"].Set (0.4f);
					}
				}
			} else {
				// This runs when the player is missing or input is blocked; only a player there is
				// stopped.
				if (PlayerController.curPlayer != null)
					PlayerController.curPlayer.InputJoystick(Vector2.zero);
				this ["down"].Set (0.4f);
				this ["right"].Set (0.4f);
				this ["left"].Set (0.4f);
				this ["up"].Set (0.4f);
			}

		} else {
			// A release sends a zero vector whenever a player exists, even if input is blocked, so
			// movement stops.
			if (PlayerController.curPlayer != null)
				PlayerController.curPlayer.InputJoystick(Vector2.zero);
			this ["down"].Set (0.4f);
			this ["right"].Set (0.4f);
			this ["left"].Set (0.4f);
			this ["up"].Set (0.4f);
		}

	}

	/// <summary>
	/// Hover and slide repeat the press-path logic for a moving finger, so any change to the
	/// thresholds or arrow values has to be made in all three joystick handlers.
	/// </summary>
	private void JoystickHover(Vector2 position,float weight)
	{

		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing) {
			return;
		}


			if (PlayerController.curPlayer != null && !PlayerController.curPlayer.inputBlock) {
				PlayerController.curPlayer.InputJoystick (position);
				if (position.y <= -0.3f) {
					this ["down"].Set (1f);
					this ["right"].Set (0.4f);
					this ["left"].Set (0.4f);
					this ["up"].Set (0.4f);
				} else if (position.y >= 0.3f) {
					this ["down"].Set (0.4f);
					this ["right"].Set (0.4f);
					this ["left"].Set (0.4f);
					this ["up"].Set (1f);
				} else {
					if (position.x > 0) {
						this ["down"].Set (0.4f);
						this ["right"].Set (1f);
						this ["left"].Set (0.4f);
						this ["up"].Set (0.4f);
					}
					else if (position.x < 0) {
						this ["down"].Set (0.4f);
						this ["right"].Set (0.4f);
						this ["left"].Set (1f);
						this ["up"].Set (0.4f);
					}
					else {
						this ["down"].Set (0.4f);
						this ["right"].Set (0.4f);
						this ["left"].Set (0.4f);
						this ["up"].Set (0.4f);
					}
				}
			} else {
				if (PlayerController.curPlayer != null)
					PlayerController.curPlayer.InputJoystick(Vector2.zero);
				this ["down"].Set (0.4f);
				this ["right"].Set (0.4f);
				this ["left"].Set (0.4f);
				this ["up"].Set (0.4f);
			}


	}

	private void JoystickSlide(Vector2 position,float weight)
	{
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing) {
			return;
		}
			if (PlayerController.curPlayer != null && !PlayerController.curPlayer.inputBlock) {
				PlayerController.curPlayer.InputJoystick (position);
				if (position.y <= -0.3f) {
					this ["down"].Set (1f);
					this ["right"].Set (0.4f);
					this ["left"].Set (0.4f);
					this ["up"].Set (0.4f);
				} else if (position.y >= 0.3f) {
					this ["down"].Set (0.4f);
					this ["right"].Set (0.4f);
					this ["left"].Set (0.4f);
					this ["up"].Set (1f);
				} else {
					if (position.x > 0) {
						this ["down"].Set (0.4f);
						this ["right"].Set (1f);
						this ["left"].Set (0.4f);
						this ["up"].Set (0.4f);
					}
					else if (position.x < 0) {
						this ["down"].Set (0.4f);
						this ["right"].Set (0.4f);
						this ["left"].Set (1f);
						this ["up"].Set (0.4f);
					}
					else {
						this ["down"].Set (0.4f);
						this ["right"].Set (0.4f);
						this ["left"].Set (0.4f);
						this ["up"].Set (0.4f);
					}
				}
			} else {
				if (PlayerController.curPlayer != null)
					PlayerController.curPlayer.InputJoystick(Vector2.zero);
				this ["down"].Set (0.4f);
				this ["right"].Set (0.4f);
				this ["left"].Set (0.4f);
				this ["up"].Set (0.4f);
			}

	}

	/// <summary>
	/// 按钮回调函数 -- 切换武器
	/// </summary>
	private void ChangeWeaponClick(Vector2 localPosition)
	{
		PlayerController.curPlayer.ChangeWeapon ();
	}

	/// <summary>
	/// 按钮初始化回调
	/// </summary>
	public void InitOperateButtons(){
		// Callbacks are matched by GameObject name. A button whose name fits none of the five
		// cases keeps whatever callbacks it already had.
		for (int i = 0; i < buttons.Count; i++) {
			if (buttons [i].name.Equals ("BtnJump")) {
				buttons [i].m_click = JumpClick;
				buttons [i].m_press = JumpPress;
			} else if (buttons [i].name.Equals ("BtnAttack")) {
				buttons [i].m_press = NormalAttackPress;
				buttons [i].m_hover = NormalAttackHover;
				buttons [i].m_slide = NormalAttackSlide;
			} else if (buttons [i].name.Equals ("BtnChangeWeapon")) {
				buttons [i].m_click = ChangeWeaponClick;
			}else if (buttons [i].name.Equals ("BtnGrenade")) {
				buttons [i].m_click = GrenadeClick;
				buttons [i].m_press = GrenadePress;
			}else if (buttons [i].name.Equals ("BtnJoystick")) {
				buttons [i].m_press = JoystickPress;
				buttons [i].m_hover = JoystickHover;
				buttons [i].m_slide = JoystickSlide;
			}
		}
		// Attack icons use sprite names built from the weapon ID, for example weapon plus 5 gives
		// weapon5. The reload button and assistant icon are shown only when an assistant weapon is
		// equipped.
		this ["primaryAttackIcon"].Set (("weapon" + PlayerController.curPlayer.Data.PrimaryWeapon.ID));
		if (PlayerController.curPlayer.Data.AssistantWeapon != null) {
			this ["btnreload"].target.gameObject.SetActive (true);
			this ["assistantAttackIcon"].Set (("weapon" + PlayerController.curPlayer.Data.AssistantWeapon.ID));
		}
	}

	//------------------------------------------------------------------界面相关操作-----------------------------------------------------
	/// <summary>
	/// 初始化界面显示(注意如果是被动的数据显示---由数据模型去通知更新最好)
	/// </summary>
	private void InitUI()
	{
		// The timer coroutine runs for the life of this component. The objective rows start from
		// an elapsed time of 0 and a health rate of 1.
		StartCoroutine (UpdateGameTime ());
		UpdateTatget ();
		UpdateTatget2 (0);
		UpdateTatget3 (1);
		// When the stock is below one clip's capacity and the gun is not type 1, the whole stock
		// is shown as loaded with no reserve. Otherwise a full clip of BulletCount is shown and
		// the rest counts as reserve: with count 150, MaxBulletCount 30 and BulletCount 30, the
		// display reads 30 and 120.
		if (PlayerController.curPlayer.dyBullet_primary.count < PlayerController.curPlayer.Data.PrimaryWeapon.MaxBulletCount && PlayerController.curPlayer.stGun_primary.gun!=1) {
			UpdatePrimaryWeaponBulletCount (PlayerController.curPlayer.dyBullet_primary.count, 0);
		} else {
			UpdatePrimaryWeaponBulletCount (PlayerController.curPlayer.Data.PrimaryWeapon.BulletCount, PlayerController.curPlayer.dyBullet_primary.count - PlayerController.curPlayer.Data.PrimaryWeapon.MaxBulletCount);
		}
		if (PlayerController.curPlayer.Data.AssistantWeapon != null) {
			if (PlayerController.curPlayer.dyBullet_assistant.count < PlayerController.curPlayer.Data.AssistantWeapon.MaxBulletCount && PlayerController.curPlayer.stGun_assistant.gun!=1) {
				UpdatAssistantWeaponBulletCount (PlayerController.curPlayer.dyBullet_assistant.count,0);
			} else {
				UpdatAssistantWeaponBulletCount (PlayerController.curPlayer.Data.AssistantWeapon.BulletCount, PlayerController.curPlayer.dyBullet_assistant.count - PlayerController.curPlayer.Data.AssistantWeapon.MaxBulletCount);
			}
		}
		//血条
		bosshpbartc = this["bosshpbartc"].target.GetComponent<TweenColor> ();
	}

	/// <summary>
	/// 技能，武器，手雷准备好了以后的提示特效
	/// </summary>
	public void ButtonReadyEffect(string buttonName)
	{
		if (!LevelManager.gameIsBegin || LevelManager.gameIsOver) {
			return;
		}
		// The effect comes from the UI pool and is placed over a button chosen by list index, not
		// by name, so the inspector order must be grenade 0, skill 1, special attack 2 and normal
		// attack 3. An unknown name leaves the effect where the pool put it, and nothing is
		// spawned before the game begins or after it ends.
		Transform tf = LevelManager.Instance.uiPool.Spawn ("Effect_Button");
		switch (buttonName) {
		case "normalattack":
			tf.position = buttons [3].transform.position;
			tf.localScale = Vector3.one * 1.25f;
			break;
		case "specialattack":
			tf.position = buttons [2].transform.position;
			tf.localScale = Vector3.one * 0.9f;
			break;
		case "skill":
			tf.position = buttons [1].transform.position;
			tf.localScale = Vector3.one * 0.9f; 
			break;
		case "grenade":
			tf.position = buttons [0].transform.position;
			tf.localScale = Vector3.one * 0.9f; 
			break;
		}
	}

	/// <summary>
	/// 更新游戏时间
	/// </summary>
	public IEnumerator UpdateGameTime() {
		// Loops for as long as the coroutine runs, passing whole seconds since LevelManager's
		// start time each frame once the game has begun; 75.9 seconds elapsed is passed as 75.
		while (true) {
			if (LevelManager.gameIsBegin) {
				UpdateTatget2 ((int)(Time.time - LevelManager.Instance.StartTime));
			} 
			yield return new WaitForEndOfFrame();
		}

	}

	/// <summary>
	/// boss血量
	/// </summary>
	public void UpdateBossHp()
	{
		// Works while playing or paused. The first call reveals the boss panel and sets its name,
		// and later calls replay the bar's colour tween from the start.
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing && LevelManager.Instance.GameState != Game_State_Enum.S_Pause) {
			return;
		}
		//出现boss 血条
		if (!this["boss"].target.gameObject.activeSelf) {
			this["boss"].target.gameObject.SetActive (true);
			this["bossname"].Set (LevelManager.Instance.stMap.bossName_cn);

		} else { 
			bosshpbartc.ResetToBeginning ();
			bosshpbartc.PlayForward ();
		}
		// Negative health is clamped to 0 for display. The bar offset is 460 times the fraction
		// lost: 300 of 1200 gives 460 - 115 = 345, and 0 health gives the full 460.
		int bosscurHp = LevelManager.Instance.boss.Data.Hp <= 0 ? 0 : LevelManager.Instance.boss.Data.Hp;
		this["bosshp"].Set(bosscurHp);
		this ["bosshpbar"].Set (new Vector2(460 - 460 * ((float)bosscurHp / (float)LevelManager.Instance.boss.Data.MaxHp), 0));


	}


	/// <summary>
	/// 更新主武器数量
	/// </summary>
	public void UpdatePrimaryWeaponBulletCount(int count,int maxcount) {
		this ["primaryBulletCount"].Set(count);
		// Gun type 1 shows the unlimited text instead of the reserve number; the count is shown
		// either way.
		this["primaryMaxBulletCount"].Set(PlayerController.curPlayer.stGun_primary.gun == 1 ? "无限" : maxcount.ToString());
	}

	/// <summary>
	/// 更新副武器数量
	/// </summary>
	public void UpdatAssistantWeaponBulletCount(int count,int maxcount) {
		this ["assistantBulletCount"].Set(count);
		this["assistantMaxBulletCount"].Set(PlayerController.curPlayer.stGun_assistant.gun == 1 ? "无限" : maxcount.ToString());
	}

	/// <summary>
	/// 更新目标条件显示
	/// </summary>
	private void UpdateTatget() {

		// The fixed objective text comes from the current map's star1, star2 and star3 values, and
		// InitUI fills it once.
		this ["mission1label"].Set(LevelManager.Instance.stMap.star1);
		this ["mission2label"].Set(Tools.FormatSecondsToMMSS(LevelManager.Instance.stMap.star2)+"内完成关卡");
		this ["mission3label"].Set("过关时血量保持在"+LevelManager.Instance.stMap.star3+"%以上");
	}

	/// <summary>
	/// 玩家死亡了设置目标条件时的显示
	/// </summary>
	public void UpdateTatget1() {
		// Objective icons stop changing once the game is over, here and in the next two methods,
		// so the result stays as it stood.
		if (!LevelManager.gameIsOver) {
			this ["mission1icon"].Set (Color.gray);
			this ["mission1num"].Set (string.Empty);
		}
	}

	public void UpdateTatget2(int time) {
		if (!LevelManager.gameIsOver) {
			// The time objective stays pale yellow while elapsed seconds are at or below star2 and
			// turns gray after that. With star2 at 120, second 120 still meets it and 121 does
			// not.
			this ["mission2icon"].Set (time <= LevelManager.Instance.stMap.star2 ? new Color (254f / 255f, 255f / 255f, 150f / 255f) : Color.gray);
			this ["mission2num"].Set (Tools.FormatSecondsToMMSS (time));
		}
	}

	public void UpdateTatget3(float hprate) {
		if (!LevelManager.gameIsOver) {
			// hprate is rounded to two places, then scaled. 0.857 becomes 0.86 and then about 86,
			// which meets a star3 of 85.
			double whp = Math.Round(hprate,2)*100;
			this ["mission3icon"].Set (whp >= LevelManager.Instance.stMap.star3 ? new Color (254f / 255f, 255f / 255f, 150f / 255f) : Color.gray);
			this ["mission3num"].Set(whp+"%");
		}
	}
	/// <summary>
	/// 是否显示目标界面
	/// </summary>
	public void HideTargetUI(bool enable)
	{
		this ["targetui"].target.gameObject.SetActive (enable);
	}

	/// <summary>
	/// 使用技能了
	/// </summary>
	public void UseSkill()
	{
		if (LevelManager.gameIsOver) {
			return;
		}
		// Starting a cooldown only arms the counter and shows the mask. UpdateSkillCD does the
		// counting, and only while the player's skillBlock is set.
		curSkillCd = skillCd;
		this ["skillmask"].target.gameObject.SetActive (true);
	}
	private void UpdateSkillCD()
	{
		// The mask gets the remaining fraction and the label gets the whole seconds left: 12.7 of
		// 30 gives about 0.42 and 12. At zero the block is lifted, which stops the Update calls,
		// so the ready effect plays once.
		if (curSkillCd > 0) {
			curSkillCd -= Time.deltaTime;
			this ["skillmask"].Set(curSkillCd / skillCd);
			this ["skillcdtime"].Set(((int)curSkillCd).ToString ());
		} else {
			PlayerController.curPlayer.skillBlock = false;
			this ["skillmask"].target.gameObject.SetActive (false);
			this ["skillcdtime"].Set(string.Empty);
			ButtonReadyEffect ("skill");
		}
	}

	/// <summary>
	/// 抛出手雷了
	/// </summary>
	public void UseGrenade()
	{
		if (LevelManager.gameIsOver) {
			return;
		}
		curGrenadeCd = grenadeCd;
		this ["grenademask"].target.gameObject.SetActive (true);
	}
	private void UpdateGrenadeCD()
	{
		// Same pattern as the skill cooldown, over 10 seconds. Clearing grenadeBlock stops this
		// tick and lets GrenadeClick throw again.
		if (curGrenadeCd > 0) {
			curGrenadeCd -= Time.deltaTime;
			this ["grenademask"].Set(curGrenadeCd / grenadeCd);
			this ["grenadecdtime"].Set(((int)curGrenadeCd).ToString ());
		} else {
			PlayerController.curPlayer.grenadeBlock = false;
			this ["grenademask"].target.gameObject.SetActive (false);
			this ["grenadecdtime"].Set(string.Empty);
			ButtonReadyEffect ("grenade");
		}
	}


	/// <summary>
	/// 显示GO---通知玩家出现在右边
	/// </summary>
	public void ShowGOGOGO()
	{
		this ["go"].target.gameObject.SetActive (true);
	}

	// Update is called once per frame
	void Update () {
		// Reads the current player every frame. Each cooldown is ticked only while its block flag
		// is set.
		if (PlayerController.curPlayer.skillBlock) {
			UpdateSkillCD ();
		}
		if (PlayerController.curPlayer.grenadeBlock) {
			UpdateGrenadeCD ();
		}
	}

	//-------------------------------按钮回调------------------------------

	public void Pause()
	{
		// The click plays before the state check, so a rejected press still sounds.
		GameAudioManager.PlayBGM ("ui_click");
		//暂停和start状态下可以点击
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Playing && LevelManager.Instance.GameState != Game_State_Enum.S_Pause) {
			return;
		}
		// A name matching neither toggle only saves and reapplies the audio settings and switch
		// positions, so the pause panel's switches are refreshed on every open and close.
		SwitchMusicOrSound (string.Empty);
		isPause = !isPause;
		this ["pause"].target.gameObject.SetActive (isPause);
		// The scale tween is rewound on every toggle and played forward only when opening.
		this ["pause"].target.GetComponent<TweenScale>().ResetToBeginning ();
		if (isPause) {
			
			//保存背包子弹剩余数量
			if(PlayerController.curPlayer.dyBullet_primary.id>3)
			 LocalDataService.UpdateDyBullet(PlayerController.curPlayer.dyBullet_primary);
			if(PlayerController.curPlayer.dyBullet_assistant.id>3)
			  LocalDataService.UpdateDyBullet(PlayerController.curPlayer.dyBullet_assistant);

			this ["pause"].target.GetComponent<TweenScale>().PlayForward ();

			LevelManager.Instance.PauseGame();

			//暂停的时候显示启动一条通知
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
					jo.Call("Pause");
				}
			}

		} else {
			// A second press resumes through LevelManager; the panel was already hidden above.
			LevelManager.Instance.ResumeGame();
		}
	}

	//返回菜单
	public void BackToMenu(){
		GameAudioManager.PlayBGM ("ui_click");
		// Time scale goes back to 1 and the screen is cleared to black before the loading scene
		// moves to the UI scene.
		Time.timeScale = 1;
		GL.Clear (false, true, Color.black);
		Loading.NextScene = "UI";
		Loading.EnterLoadingScene ();
	}
	//重玩
	public void Restart(){
		GameAudioManager.PlayBGM ("ui_click");


		// Four SP are added (capped at 99) and saved before the check; a refused restart takes
		// them back, so it refills nothing. A restart costs 6, so the net change is -2.
		LevelManager.Instance.playerInfo.sp +=4;
		// Example: 3 SP becomes 7 and is saved; 7 is not below 6, so 6 are spent and 1 is left.
		// With 1 SP, 5 is below 6, so a non-VIP player gets 1 back and sees the message. VIP
		// players skip the check.
		LevelManager.Instance.playerInfo.sp = LevelManager.Instance.playerInfo.sp>=99?99:LevelManager.Instance.playerInfo.sp;
		LocalDataService.UpdatePlayerInfo (LevelManager.Instance.playerInfo);

		if (!LevelManager.Instance.playerInfo.vip&&LevelManager.Instance.playerInfo.sp < 6) {
			LevelManager.Instance.playerInfo.sp -=4;
			LocalDataService.UpdatePlayerInfo (LevelManager.Instance.playerInfo);
			MessageBoxCtrl.ShowUp ("Sp is not enough!", null);
			return;
		}

		LevelManager.Instance.playerInfo.sp -=6;
		LocalDataService.UpdatePlayerInfo (LevelManager.Instance.playerInfo);


		// Same scene-change steps as BackToMenu, but the target is the Shooting2D scene.
		Time.timeScale = 1;
		GL.Clear (false, true, Color.black);
		Loading.NextScene = "Shooting2D";
		Loading.EnterLoadingScene ();
	}

	/// <summary>
	/// 设置静音、禁用音效
	/// </summary>
	public void SwitchMusicOrSound(string name)
	{
		GameAudioManager.PlayBGM ("ui_click");

		// Only the names Music and Sound flip a setting; any other name leaves both as they are.
		switch (name) {
		case "Music":
			LevelManager.Instance.playerInfo.music = !LevelManager.Instance.playerInfo.music;
			break;
		case "Sound":
			LevelManager.Instance.playerInfo.sound = !LevelManager.Instance.playerInfo.sound;
			break;
		}
		LocalDataService.UpdatePlayerInfo (LevelManager.Instance.playerInfo);
		// The sound flag sets the effects lock, and UpdateBGMVolume then applies the saved
		// settings to the music.
		GameAudioManager.SoundLock = !LevelManager.Instance.playerInfo.sound;
		GameAudioManager.UpdateBGMVolume ();
		//左右移动动画
		this["music"].Set(LevelManager.Instance.playerInfo.music?new Vector3(131,0,0):new Vector3(14,0,0));
		this["sound"].Set(LevelManager.Instance.playerInfo.sound?new Vector3(131,0,0):new Vector3(14,0,0));
	}
}
