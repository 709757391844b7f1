/*
 * Shows one owned material as a list entry with quality colours, icon, name and count. The
 * ComposeUIManager keeps one selected entry per part in selectedsMaterialCtrlList, indexed by part
 * - 1. Select swaps that entry for this one, hides the old highlight, plays the scale tween and
 * reports the material through onSelect.
 */
using UnityEngine;

public class MaterialListItem : GameCtrlBase
{
    /// <summary>
    /// Owner of the shared selection array that Select reads and writes.
    /// </summary>
    private ComposeUIManager composeUI;
    public StMaterial stMaterial;
    public DyMaterial dyMaterial;
    private System.Action<StMaterial, DyMaterial> onSelect;

    public TweenScale selectTS;

    public static MaterialListItem ShowMaterial(GameObject parent, ComposeUIManager _composeUI, StMaterial _stMaterial, DyMaterial _dyMaterial, System.Action<StMaterial, DyMaterial> _onSelect)
    {
        GameObject obj = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/MaterialListItem"));
        obj.name = Tools.FormatMaterialName(_stMaterial.id);
        MaterialListItem ctrl = obj.GetComponent<MaterialListItem>();
        ctrl.composeUI = _composeUI;
        ctrl.stMaterial = _stMaterial;
        ctrl.dyMaterial = _dyMaterial;
        ctrl.onSelect = _onSelect;
        ctrl.Init();
        return ctrl;
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    private void InitUI()
    {
        // Quality is 1-based, so quality 3 uses entry 2 of both colour lists.
        this["quality"].Set(UIManager.UIQualityColorList[stMaterial.quality - 1]);
        this["frame"].Set(UIManager.LabelQualityColorList[stMaterial.quality - 1]);
        this["icon"].Set("WeaponPart_" + stMaterial.id);
        this["name"].Set(stMaterial.name_cn);
        this["num"].Set(dyMaterial.num);
    }

    /// <summary>
    /// 更新材料数量。
    /// </summary>
    public void UpdateMaterialCount(DyMaterial dyMaterial)
    {
        // Only the count is copied, so the entry keeps the DyMaterial object it was created with.
        this.dyMaterial.num = dyMaterial.num;
        this["num"].Set(dyMaterial.num);
    }

    public void Select()
    {
		// Selecting the already selected entry returns early, so the tween and onSelect do not run
		// again.
		if (composeUI.selectedsMaterialCtrlList [stMaterial.part - 1] == this) {
			return;
		}
        if (composeUI.selectedsMaterialCtrlList[stMaterial.part - 1] != null)
        {
            // The previous entry only hides its highlight; its array slot is overwritten on the
            // next line.
            composeUI.selectedsMaterialCtrlList[stMaterial.part - 1].UnSelect();
        }
        composeUI.selectedsMaterialCtrlList[stMaterial.part - 1] = this;
        this["select"].target.gameObject.SetActive(true);
        selectTS.ResetToBeginning();
        selectTS.PlayForward();
        // Runs after the array is updated, so the callback sees this entry as selected for its
        // part.
        onSelect(stMaterial, dyMaterial);
    }

    public void UnSelect()
    {
        this["select"].target.gameObject.SetActive(false);
    }
}
