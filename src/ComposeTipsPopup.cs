/*
 * Opens a tips popup under the object named "Popup Root" and activates the child keyed "tip" plus
 * the given index, so index "2" shows tip2. The index is stored before Init because InitUI reads
 * it.
 */
using UnityEngine;

public class ComposeTipsPopup : GameCtrlBase
{
    private string tipIndex;

    public static GameCtrlBase OpenComposeTipsPopup(string tipIndex)
    {
        GameObject targetGO = NGUITools.AddChild(UnityEngine.GameObject.Find("Popup Root"), Resources.Load<GameObject>("UIPrefabs/MainMenu/ComposeTipsPopup"));
        targetGO.name = "ComposeTipsPopup";

        ComposeTipsPopup uiManager = targetGO.GetComponent<ComposeTipsPopup>();
        uiManager.tipIndex = tipIndex;
        uiManager.Init();
        return uiManager;
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    private void InitUI()
    {
        this["tip" + tipIndex].target.gameObject.SetActive(true);
    }
}
