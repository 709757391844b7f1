/*
 * Shows a queued list of dialogue lines one at a time with a typewriter effect, then closes and
 * runs a finished callback. OpenTalkingPanel stores the lines and callback before Init, which
 * picks a sub-panel from the first line's position: position 2 uses sub-panel 1 and hides the HUD
 * objectives, and anything else uses sub-panel 2 and pauses the game. Update is timed with
 * RealTime.time, so dialogue keeps advancing while the game is paused. Close restores the player,
 * resumes the game and runs the callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class TalkingUIManager : GameCtrlBase
{
	//显示的对话内容
	private List<StTalking> stTalkings;
	//对话结束回调
	private Action onFinished;

	private float totalTime = 2f;
	private float startTime;
	private int index = -1;
	private bool isFinished;

	//逐个文字增加
	private float addCharTotalTime = 0.033333335f;
	/// <summary>
	/// About 30 characters are added per second: a 30-character line takes at least 1 second to
	/// type, and then 2 seconds pass before the next line.
	/// </summary>
	private float addCharStartTime;
	//对话内容
	private char[] content;
	//拼接文字
	private StringBuilder sb;
	//当前增加到第几个字
	private int charIndex;
	//当前增加的文字是不是结束了
	bool addCharIsFinished = true;
	//是否正在逐字显示
	private bool isTyping;
	//上一句对话人物图像
	private string lastRole = string.Empty;

	private TweenPosition roleinfoTP;
	private UISprite headicon;
	//子面板显示哪一个
	private int subPanelIndex = 1;

	//Dr.Linjane
	private DrLinjane DrLinjane;
	//Hostage
	private Hostage hostage;
	private int hostageWordCount;


//-------------------------

	/// <summary>
	/// 显示对话界面
	/// </summary>
	public static GameObject OpenTalkingPanel(List<StTalking> _stTalkings,Action _onFinished)
	{
		var go = NGUITools.AddChild (GameObject.Find ("UI Root"), Resources.Load<GameObject> ("UIPrefabs/MainGame/TalkingPanel"));
		go.name = "TalkingPanel";
		var ui = go.GetComponent<TalkingUIManager>();
		ui.stTalkings = _stTalkings;
		ui.onFinished = _onFinished;
		ui.Init ();

		return go;
	}

	protected override void Init ()
	{
		// stTalkings must hold at least one line, because the first line's position decides the
		// panel.
		subPanelIndex = stTalkings [0].position == 2 ? 1 : 2;
		if (subPanelIndex == 2) {
			LevelManager.Instance.PauseGameByTalking ();
			if (stTalkings [0].position == 5) {
				// Only for position 5. A Dr.Linjane clone found by name takes precedence, and the
				// hostage is looked up only when no such clone exists.
				var drlinjane = GameObject.Find ("Dr.Linjane(Clone)");
				var hostageobj = GameObject.Find ("Hostage(Clone)");
				if (drlinjane) {
					DrLinjane = drlinjane.GetComponent<DrLinjane> ();
				} else if (hostageobj) {
					hostage = hostageobj.GetComponent<Hostage>();
				}
			}
		} else {
			MainGameUIManager.Instance.HideTargetUI (false);
		}
		this["subpanel"+subPanelIndex].target.gameObject.SetActive (true);

		roleinfoTP = this["roleinfo"+subPanelIndex].target.GetComponent<TweenPosition>();
		headicon = this["icon"+subPanelIndex].target.GetComponent<UISprite>();
		base.Init ();
	}

	private void Update()
	{
		if (isFinished) {
			return;
		}

		// The next line loads only after typing is done and totalTime has passed since startTime,
		// which TypeWriter resets when a line completes.
		if (RealTime.time - startTime >= totalTime && addCharIsFinished) {
			ShowTaklingContent ();
		}	

		if (!addCharIsFinished && isTyping && RealTime.time - addCharStartTime >= addCharTotalTime) {
			TypeWriter ();
		}
	}

	/// <summary>
	/// 跳过提示
	/// </summary>
	public void Skip()
	{
		//按钮调用的
		isFinished = true;
		Close ();
	}

	/// <summary>
	/// 显示下一句话
	/// </summary>
	private void ShowTaklingContent()
	{
		index++;	
		startTime = RealTime.time;
		addCharIsFinished = false;
		charIndex = 0;
		isTyping = true;

		if (index >= stTalkings.Count) {
			//说完话死亡退出时index可能一直增加
			isFinished = true;
			Close ();
			return;
		}

		content = stTalkings [index].content.ToCharArray ();
		sb = new StringBuilder ();

		if (this.DrLinjane) {
			if (stTalkings [index].icon.Equals("head_LJ")) {
				this.DrLinjane.Talk ();
			}else if (stTalkings [index].icon.Equals("head_HL")) {
				this.DrLinjane.Idle ();
			}else{
				this.DrLinjane.Idle ();
			}
		}
		if (hostage && stTalkings[index].icon.Equals ("head_Manzu")) {
			++hostageWordCount;
			// Counted over the whole dialogue, so the hostage moves on its second line only.
			if (hostageWordCount == 2) {
				hostage.Move ();
			}
		}

		this["icon"+subPanelIndex].Set(stTalkings [index].icon);
		headicon.MakePixelPerfect ();
		this["name"+subPanelIndex].Set(stTalkings [index].name);

		// Each shown line is recorded as seen in local data: a record is inserted the first time
		// and updated after that.
		DyTalking dyTalking = LocalDataService.GetDyTalkingByStId (stTalkings[index].id);
		if (dyTalking == null) {
			dyTalking = new DyTalking();
			dyTalking.st_id = stTalkings[index].id;
			dyTalking.shown = true;
			LocalDataService.InsertDyTalking (dyTalking);
		} else {
			dyTalking.shown = true;
			LocalDataService.UpdateDyTalking (dyTalking);
		}
	
		// The portrait slide replays only when the speaker icon differs from the previous line's.
		if(!lastRole.Equals (stTalkings [index].icon)){
			roleinfoTP.ResetToBeginning ();
			roleinfoTP.PlayForward ();
		}
		lastRole = stTalkings [index].icon;
	}

	/// <summary>
	/// 打字机效果逐步显示人物说话
	/// </summary>
	private void TypeWriter()
	{
		// At the end of a line, typing stops and startTime restarts, so the 2-second wait is
		// measured from the line's last character.
		if (charIndex >= content.Length) {
			startTime = RealTime.time;
			addCharIsFinished = true;
			isTyping = false;
			return;
		}
		addCharStartTime = RealTime.time;
		sb.Append (content [charIndex]);
		this["content"+subPanelIndex].Set (sb.ToString ()) ;
		charIndex += 1;
	}



	public override void Close ()
	{
		PlayerController.curPlayer.roleState = RoleState.idle;

		if (!LevelManager.gameIsOver) {
			LevelManager.Instance.maingameUI.SetActive (true);
			if (subPanelIndex == 2) {
				// Input is unblocked for the pausing sub-panel, and the objectives come back for
				// the other one. ResumeGame runs even after game over, and onFinished runs before
				// base.Close.
				PlayerController.curPlayer.inputBlock = false;
			} else {
				MainGameUIManager.Instance.HideTargetUI (true);
			}
			PlayerController.curPlayer.isTalking = false;
		}
		LevelManager.Instance.ResumeGame ();
		if (onFinished != null) {
			onFinished ();
		}
		base.Close ();
	}
}
