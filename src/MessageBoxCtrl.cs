/*
 * Shows one popup message box at a time. Each ShowUp closes any box still tracked by the static
 * instance, creates a new one under "Popup Root", sets the text and plays an error sound. The
 * other overloads then attach OK and Close callbacks, hide the Close button or relabel the OK
 * button, and reposition the button grid. Either button plays a click sound and runs its callback
 * if one is set, then closes the box.
 */
using System;
using UnityEngine;

public class MessageBoxCtrl : GameCtrlBase
{
    private Action OnOkBtn;
    private Action OnCloseBtn;
    public UIGrid _grid;
    
    public static MessageBoxCtrl instance = null;

    public static void ShowUp(string msg)
    {
        // Unity's bool test is false for null and for a destroyed object, so a box that was
        // already closed is skipped.
        if (instance)
            instance.Close();
        GameObject go = NGUITools.AddChild(GameObject.Find("Popup Root"), Resources.Load<GameObject>("UIPrefabs/MainMenu/MessageBox"));
        instance = go.GetComponent<MessageBoxCtrl>();
        // 强制置顶
        instance.transform.localPosition = new Vector3(0f, 0f, -1000f);
        instance["messagelb"].Set(msg);
        GameAudioManager.PlayBGM("ui_error");
    }

    public static void ShowUp(string msg, Action OnOk)
    {
        ShowUp(msg);
        // One-button mode: Close is hidden, and the grid reposition re-centres the OK button.
        instance["CloseBtn"].target.gameObject.SetActive(false);
        instance.OnOkBtn = OnOk;
        instance._grid.Reposition();
    }

    public static void ShowUp(string msg, Action OnOk, Action OnClose)
    {
        ShowUp(msg);
        // Both buttons stay visible.
        instance.OnOkBtn = OnOk;
        instance.OnCloseBtn = OnClose;
        
        instance._grid.Reposition();
    }

    public static void ShowUp(string msg, string OkBtn, Action OnOk)
    {
        ShowUp(msg);
        instance["CloseBtn"].target.gameObject.SetActive(false);
        instance["OkBtnLabel"].Set(OkBtn);

        instance.OnOkBtn = OnOk;
        instance._grid.Reposition();
    }

    void Start()
    {

    }

    public void OkButton()
    {
        if (OnOkBtn != null)
        {
            GameAudioManager.PlayBGM("ui_click");
            OnOkBtn();
        }
            
        // The box closes whether or not a callback was set.
        this.Close();
    }

    public void CloseButton()
    {
        if (OnCloseBtn != null)
        {
            GameAudioManager.PlayBGM("ui_click");
            OnCloseBtn();
        }       
        this.Close();
    }

    protected override void Init()
    {
        base.Init();
    }

    public override void Close()
    {
        base.Close();
    }
}
