/*
 * A store grid cell that shows either a weapon or a material and reports clicks to its
 * StoreUIManager. ShowStoreItem creates the prefab under a parent, names it from the gun or
 * material, copies in the data and the onSelect callback, then runs Init to draw quality colours,
 * icon, name and count. Select keeps one selected item per item type in
 * storeUI.selectedStoreItemList, indexed by the Store_Item_Type value, and passes its data to
 * onSelect.
 */
using System;
using UnityEngine;

public class StoreItem : GameCtrlBase
{
    private StoreUIManager storeUI;
    public StGun stGun;
    public DyGun dyGun;
    public StMaterial stMaterial;
    public DyMaterial dyMaterial;
    /// <summary>
    /// Starts as Nothing (-1). ShowStoreItem sets it to Weapon or Material before Init, because
    /// Select uses its number as a list index.
    /// </summary>
    private Store_Item_Type storeItemType = Store_Item_Type.Nothing;
    private Action<StGun, DyGun, StMaterial, DyMaterial> onSelect;
    public TweenScale selectTS;
    public UILabel num;
    /// <summary>
    /// Only the pair that matches the type is read: the gun objects for Weapon, the material
    /// objects for Material. StoreUIManager passes null for the other pair.
    /// </summary>
    public static StoreItem ShowStoreItem(GameObject parent, Store_Item_Type _storeItemType, StoreUIManager _storeUI, StGun _stGun, DyGun _dyGun, StMaterial _stMaterial, DyMaterial _dyMaterial, Action<StGun, DyGun, StMaterial, DyMaterial> _onSelect)
    {
        GameObject storeItem = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/StoreItem"));
        switch (_storeItemType)
        {
            case Store_Item_Type.Weapon:
                storeItem.name = Tools.FormatWeaponName(_stGun);
                break;
            case Store_Item_Type.Material:
                storeItem.name = Tools.FormatMaterialName(_stMaterial);
                break;
        }
        
        StoreItem item = storeItem.GetComponent<StoreItem>();
        item.storeItemType = _storeItemType;
        item.storeUI = _storeUI;
        item.stGun = _stGun;
        item.dyGun = _dyGun;
        item.stMaterial = _stMaterial;
        item.dyMaterial = _dyMaterial;
        item.onSelect = _onSelect;
        item.Init();
        return item;
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    private void InitUI()
    {
        switch (storeItemType)
        {
            case Store_Item_Type.Weapon:
                // quality is 1-based, so quality 1 uses element 0 of each colour list.
                this["quality"].Set(UIManager.UIQualityColorList[stGun.quality - 1]);
                this["frame"].Set(UIManager.LabelQualityColorList[stGun.quality - 1]);
                this["icon"].Set("weapon" + stGun.id);
                this["name"].Set(dyGun.name);
                // Weapons have no count, so the count label is emptied.
                num.text = string.Empty;
                break;
            case Store_Item_Type.Material:
                this["quality"].Set(UIManager.UIQualityColorList[stMaterial.quality - 1]);
                this["frame"].Set(UIManager.LabelQualityColorList[stMaterial.quality - 1]);
                this["icon"].Set("WeaponPart_" + stMaterial.id);
                this["name"].Set(stMaterial.name_cn);
                num.text = dyMaterial.num.ToString();
                break;
        }
    }

    public void Select()
    {
        // Clicking the item that is already selected returns before the tween and the callback can
        // replay.
        if(storeUI.selectedStoreItemList[(int)storeItemType] == this)
        {
            return;
        }
        if(storeUI.selectedStoreItemList[(int)storeItemType] != null)
        {
            storeUI.selectedStoreItemList[(int)storeItemType].UnSelect();
        }
        // Slot 0 holds the weapon selection and slot 1 the material selection. The list is read
        // through storeUI each time, so it still works after StoreUIManager replaces it.
        storeUI.selectedStoreItemList[(int)storeItemType] = this;
        this["select"].target.gameObject.SetActive(true);
        selectTS.ResetToBeginning();
        selectTS.PlayForward();

        onSelect(stGun, dyGun, stMaterial, dyMaterial);
    }

    public void UnSelect()
    {
        this["select"].target.gameObject.SetActive(false);
    }

    /// <summary>
    /// The new stMaterial replaces the reference, while only num is copied into the existing
    /// dyMaterial before the label is redrawn.
    /// </summary>
    public void UpdateUI(StMaterial stMaterial, DyMaterial dyMaterial)
    {
        this.stMaterial = stMaterial;
        this.dyMaterial.num = dyMaterial.num;
        num.text = dyMaterial.num.ToString();
    }

    public enum Store_Item_Type
    {
        /// <summary>
        /// Each value doubles as an index into selectedStoreItemList; Nothing is never used as an
        /// index.
        /// </summary>
        Nothing = -1,
        Weapon = 0,
        Material = 1,
    }
}
