/*
 * Shows one UI guide page under a given parent, chosen by a 1-based index, and stores the click
 * and close callbacks. Pages 2, 8, 15 and 29 close themselves after three seconds. On opening, the
 * step is saved to the player record of the active scene. In the Logo scene it is always 1; in UI
 * or Shooting2D it is the page index; in other scenes nothing is saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIGuideManager : GameCtrlBase
{
    [SerializeField]
    private List<GameObject> guides;

    private int index;
    /// <summary>
    /// Set by OpenGuidePanel and invoked by GuideClickEvent.
    /// </summary>
    private Action onClick; 

    public static GameObject OpenGuidePanel(GameObject parent, int _index, Action _onClick, Action _onClose)
    {
        GameObject go =
           NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Guide/UIGuideManager"));
        go.name = "GuidePanel";
        UIGuideManager ctrl = go.GetComponent<UIGuideManager>();
        ctrl.index = _index;
        ctrl.onClick = _onClick;
        ctrl.onClose = _onClose;
        ctrl.Init();
        return go;
    }

    protected override void Init()
    {
        // index 1 activates guides[0].
        guides[index - 1].SetActive(true);
        switch (index)
        {
            case 2:
            case 8:
            case 15:
            case 29:
                StartCoroutine(CloseDelay(3));
                break;
        }
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Logo"))
        {
            PlayerInfo playerInfo = LocalDataService.GetPlayerInfo();
            // In the Logo scene the step is saved as 1, whatever page is shown.
            playerInfo.uiguidestep = 1;
            LocalDataService.UpdatePlayerInfo(playerInfo);
        }
        else if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("UI"))
        {
            UIManager.playerInfo.uiguidestep = index;
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        }
        else if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Shooting2D"))
        {
            LevelManager.Instance.playerInfo.uiguidestep = index;
            LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
        }
        base.Init();
    }

    public void GuideClickEvent()
    {
        // The callback runs before Close, so it still sees the panel open.
        onClick();
        Close();
    }

    public override void Close()
    {
        base.Close();
    }

    public IEnumerator CloseDelay(float time)
    {
        yield return new WaitForSeconds(time);
        Close();
    }

}
