/*
 * Shows one in-game guide page under LevelManager.uiroot, chosen by a 1-based index, and idles the
 * current player while it is open. The static instance and isGuiding flag are shared with other
 * code. Page 3 raises isGuiding, and Close clears both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameGuideManager : GameCtrlBase
{
    public static bool isGuiding = false;

    [SerializeField]
    private List<GameObject> guides;

    public static GameGuideManager instance = null;

    private int index;

    public static GameObject OpenGuidePanel(int _index)
    {
        GameObject go =
           NGUITools.AddChild(LevelManager.uiroot, Resources.Load<GameObject>("UIPrefabs/Guide/GameGuideManager"));
        go.name = "GuidePanel";
        GameGuideManager ctrl = go.GetComponent<GameGuideManager>();
        ctrl.index = _index;
        ctrl.Init();
        return go;
    }

    protected override void Init()
    {
        instance = this;
        // index is 1-based, so index 1 activates guides[0].
        guides[index - 1].SetActive(true);
        if(index == 3)
        {
            isGuiding = true;
        }
        PlayerController.curPlayer.Idle();
        base.Init();
    }

    public void GuideEvent2()
    {
        PlayerController.curPlayer.InputAttack();
        Close();
    }

    /// <summary>
    /// Clears isGuiding and makes the player jump, but leaves the panel open until Close runs.
    /// </summary>
    public void GuideEvent3()
    {
        isGuiding = false;
        PlayerController.curPlayer.Jump();
    }

    public override void Close()
    {
        instance = null;
        isGuiding = false;
        base.Close();
    }

    public IEnumerator CloseDelay(float time)
    {
        yield return new WaitForSeconds(time);
        Close();
    }
}
