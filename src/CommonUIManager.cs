/*
 * Creates the shared main-menu panel, shows weapon pieces, coins and diamonds, and switches which
 * panel from UIManager.uiPanelDic is visible. OpenPanel hides the current panel after its onClose
 * hook by moving it 7500 units to the right. It then places the chosen panel at the origin and
 * plays that panel's bring-in animation. curPanelIndex starts at 0, which means no panel is shown,
 * so Init's first OpenPanel("1") skips the hide step.
 */
using UnityEngine;

public class CommonUIManager : GameCtrlBase
{
    public int curPanelIndex = 0;
    public TweenWidth tw;
    public static CommonUIManager OpenCommonPanel()
    {
        GameObject targetGO = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/CommonPanel"));
        targetGO.name = "CommonPanel";
        CommonUIManager uiManager = targetGO.GetComponent<CommonUIManager>();
        uiManager.Init();
        return uiManager;
    }

    protected override void Init()
    {
        UpdateMoney();
        //初始面板为开始游戏面板.
    	OpenPanel("1");
        base.Init();
    }

    public void UpdateMoney()
    {
        this["weaponpiece"].Set(UIManager.playerInfo.weaponpiece);
        this["coin"].Set(UIManager.playerInfo.coin);
        this["diamond"].Set(UIManager.playerInfo.diamond);
    }

    public void OpenPanel(string index)
    {
        // Leaving panel 5 is blocked while its compose animation plays. Asking for the panel
        // already shown does nothing.
        if (curPanelIndex == 5 && ComposeUIManager.isComposeAnimationPlaying) return;
        if (curPanelIndex != int.Parse(index))
        {
            if (curPanelIndex != 0)
            {
                //底部图标颜色恢复.
                if(curPanelIndex!=8)
              this["labelcolor" + curPanelIndex].Set(Color.black);

                // The highlight tween is reset only when the target is not panel 8, because panel
                // 8 has no bottom button here.
                if (int.Parse(index) != 8)
                {
              tw.ResetToBeginning();
                }

            if (UIManager.uiPanelDic[curPanelIndex].onClose != null)
            {
                UIManager.uiPanelDic[curPanelIndex].onClose();
            }
            UIManager.uiPanelDic[curPanelIndex].transform.localPosition = Vector3.right * 7500;
            }

            int lastPanelIndex = curPanelIndex;
            curPanelIndex = int.Parse(index);
            //底部图标颜色改变.
            if (curPanelIndex != 8)
            {
            // The tween moves to child curPanelIndex of btnGrid, 103 units to its left, and
            // replays from the start.
            this["labelcolor" + curPanelIndex].Set(Color.white);
            tw.transform.localPosition=new Vector3(this["btnGrid"].target.transform.GetChild(curPanelIndex).localPosition.x-103,-6,0);
            tw.ResetToBeginning();
            tw.PlayForward();
            }
         UIManager.uiPanelDic[curPanelIndex].transform.localPosition = Vector3.zero;
            // Gets the signed index jump, so moving from panel 1 to panel 3 passes 2.
            UIManager.uiPanelDic[curPanelIndex].UIBringInAnimation(curPanelIndex - lastPanelIndex);
        }
    }
}
