/*
 * Shows the result of a compose attempt in a popup under the UI root. The static opener stores the
 * guns, the piece flag, the piece count and the close callback before calling Init, because InitUI
 * reads them right away. A non-null DyGun takes priority over the piece flag. Otherwise the popup
 * shows either the piece reward or a failure message, with the text raised 80 units.
 */
using UnityEngine;

public class ComposeResultPopup : GameCtrlBase
{
    private StGun composeSuccessedStgun;
    private DyGun composeSuccessedDyGun;
    private bool isWeaponPiece;
    private int weaponPieceCount;

    public static GameCtrlBase OpenComposeResultPopup(StGun _composeSuccessedStgun, DyGun _composeSuccessedDygun, bool _isWeaponPiece, int _weaponPieceCount, System.Action _onClose)
    {
        GameObject targetGO = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/ComposeResultPopup"));
        targetGO.name = "ComposeResultPopup";

        ComposeResultPopup uiManager = targetGO.GetComponent<ComposeResultPopup>();
        uiManager.composeSuccessedStgun = _composeSuccessedStgun;
        uiManager.composeSuccessedDyGun = _composeSuccessedDygun;
        uiManager.isWeaponPiece = _isWeaponPiece;
        uiManager.weaponPieceCount = _weaponPieceCount;
        uiManager.onClose = _onClose;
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
        if (composeSuccessedDyGun != null)
        {
            // Quality is 1-based, so quality 1 selects UIBBCodeColorList[0] and wraps qualityType
            // in NGUI color tags. This branch also needs a non-null StGun. The 3D model prefab is
            // chosen by stgun_id and added under the 3dgun node.
            this["content"].Set("合成成功!获得" + composeSuccessedDyGun.name + "(" + "[" + UIManager.UIBBCodeColorList[composeSuccessedStgun.quality - 1] + "]" + composeSuccessedStgun.qualityType + "[-])!");
            NGUITools.AddChild(this["3dgun"].target.gameObject, Resources.Load<GameObject>("UIPrefabs/Weapon/Weapon" + composeSuccessedDyGun.stgun_id));
        }
        else if (isWeaponPiece) {
            this["content"].Set("合成成功!获得武器碎片" + weaponPieceCount + "个");
            this["contentpos"].Set(Vector3.up*80);
        }else
        {
            this["content"].Set("合成失败!");
            this["contentpos"].Set(Vector3.up * 80);
        }
    }
}
