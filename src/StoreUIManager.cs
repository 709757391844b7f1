/*
 * Builds a two-tab inventory screen, with tab 1 for weapons and tab 2 for materials, plus a detail
 * pane for the selected entry. Init creates a StoreItem for each saved DyGun and DyMaterial, opens
 * tab 1 and subscribes to static events from other screens so the lists grow, update or shrink
 * while the panel exists. StoreItems share selectedStoreItemList with this class and call Select
 * to fill the detail pane, and switching tabs shows that tab's remembered selection again.
 * OnDisable, also set as the onClose handler, clears selections and resets panel positions, and
 * OnDestroy removes every subscription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreUIManager : GameCtrlBase
{
    /// <summary>
    /// Remembered selection per tab: index 0 for weapons and index 1 for materials, matching
    /// Store_Item_Type and curStoreListType - 1.
    /// </summary>
    public List<StoreItem> selectedStoreItemList = new List<StoreItem>() { null, null };
    private List<StoreItem> weaponList = new List<StoreItem>();
    private List<StoreItem> materialList = new List<StoreItem>();
    /// <summary>
    /// Open tab, 1 or 2. It is 0 until the first SelectStoreListType call, so that call has nothing
    /// to hide.
    /// </summary>
    private int curStoreListType;
    private bool firstOpen = true;
    public TweenPosition storePanelTP;
    /// <summary>
    /// Whether storePanelTP has already played its slide-in. It plays on the first selection after
    /// opening and again after OnDisable clears this flag.
    /// </summary>
    private bool storePanelTPIsIn;
    public TweenPosition subPanelTP;
    public TweenAlpha subPanelTA;
    public TweenPosition detailInfoTP;
    public TweenScale detailInfoTS;
    public TweenAlpha detailInfoTA;
    public static GameCtrlBase OpenStorePanel()
    {
        GameObject storeUI = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/StorePanel"));
        storeUI.name = "StorePanel";
        StoreUIManager storeUIManager = storeUI.GetComponent<StoreUIManager>();
        storeUIManager.Init();
        return storeUIManager;
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    private void InitUI()
    {
        ShowWeaponList();
        ShowMaterialList();
        SelectStoreListType("1");
        // The events are static, so each subscription is matched by one removal in OnDestroy.
        // Otherwise a destroyed panel would still be called.
        MainMenuUIManager.UpdateStoreUIWeaponListEvent += UpdateWeaponList;
        // MapUIManager's event uses the two-argument UpdateMaterial. The other material events use
        // the three-argument form that carries needDestroy.
        MapUIManager.UpdateMaterialEvent += UpdateMaterial;
        ComposeUIManager.UpdateStoreUIWeaponListEvent += UpdateWeaponList;
        SignUpUIManager.UpdateStoreUIWeaponListEvent += UpdateWeaponList;
        ShopUIManager.UpdateStoreUIWeaponListEvent += UpdateWeaponList;
        ComposeUIManager.UpdateStoreUIMaterialListEvent += UpdateMaterial;
        SignUpUIManager.UpdateStoreUIMaterialListEvent += UpdateMaterial;
        EquipmentUIManager.UpdateStoreUIMaterialListEvent += UpdateMaterial;
        onClose = () =>
        {
            OnDisable();
        };
    }

    private void ShowWeaponList()
    {
        // The weapon grid gets one cell for each saved DyGun, with its StGun looked up by
        // stgun_id.
        DyGun[] dyGuns = LocalDataService.GetAllDyGuns();
        for (int i = 0; i < dyGuns.Length; i++)
        {
            StGun stGun = LocalDataService.GetStGunById(dyGuns[i].stgun_id);
            weaponList.Add(StoreItem.ShowStoreItem(this["grid1"].target.gameObject, StoreItem.Store_Item_Type.Weapon, this, stGun, dyGuns[i], null, null, Select));
        }
    }

    private void ShowMaterialList()
    {
        DyMaterial[] dyMaterials = LocalDataService.GetAllDyMaterials();
        for (int i = 0; i < dyMaterials.Length; i++)
        {
            StMaterial stMaterial = LocalDataService.GetStMaterialById(dyMaterials[i].st_id);
            materialList.Add(StoreItem.ShowStoreItem(this["grid2"].target.gameObject, StoreItem.Store_Item_Type.Material, this, null, null, stMaterial, dyMaterials[i], Select));
        }
    }

    public void SelectStoreListType(string index)
    {
        // Picking the tab that is already open returns early, so the tweens don't replay.
        if(curStoreListType == int.Parse(index))
        {
            return;
        }
        if (curStoreListType != 0)
        {
            this["tag" + curStoreListType + "bgcolor"].Set(UIManager.tagNormalColor);
            this["tag" + curStoreListType + "labelcolor"].Set(UIManager.tagNormalColor);
            this["subPanel" + curStoreListType].target.gameObject.SetActive(false);
        }
        curStoreListType = int.Parse(index);
        this["tag" + curStoreListType + "bgcolor"].Set(UIManager.tagSelectColor);
        this["tag" + curStoreListType + "labelcolor"].Set(UIManager.tagSelectColor);
        this["subPanel" + curStoreListType].target.gameObject.SetActive(true);
        // Only on the material tab, and only the first time it opens.
        if(firstOpen && curStoreListType == 2)
        {
            StartCoroutine(Fix());
            firstOpen = false;
        }
        UpdateSelectedDetail();
        subPanelTP.ResetToBeginning();
        subPanelTP.PlayForward();
        subPanelTA.ResetToBeginning();
        subPanelTA.PlayForward();
    }

    /// <summary>
    /// Waits until the end of the frame, then sets the open grid's parent position and its UIPanel
    /// clipOffset to zero. curStoreListType is read when the coroutine resumes.
    /// </summary>
    IEnumerator Fix()
    {
        yield return new WaitForEndOfFrame();
        this["grid" + curStoreListType].target.transform.parent.localPosition = Vector3Int.zero;
        this["grid" + curStoreListType].target.transform.parent.GetComponent<UIPanel>().clipOffset = Vector2.zero;
    }

    private void UpdateSelectedDetail()
    {
        // With nothing remembered for the open tab, the detail pane is blanked and shows the
        // material9999 icon. Otherwise the remembered item's data is replayed through Select.
        // curStoreListType must be 1 or 2 here.
        if(selectedStoreItemList[curStoreListType - 1] == null)
        {
            this["name"].Set(string.Empty);
            this["quality"].Set(string.Empty);
            this["type"].Set(string.Empty);
            this["icon"].Set("material9999");
        }
        else
        {
            Select(selectedStoreItemList[curStoreListType - 1].stGun, selectedStoreItemList[curStoreListType - 1].dyGun, selectedStoreItemList[curStoreListType - 1].stMaterial, selectedStoreItemList[curStoreListType - 1].dyMaterial);
        }
    }

    /// <summary>
    /// A non-null stGun picks the weapon branch; otherwise stMaterial must be set.
    /// </summary>
    private void Select(StGun stGun, DyGun dyGun, StMaterial stMaterial, DyMaterial dyMaterial)
    {
        if (stGun != null)
        {
            this["name"].Set(stGun.name_cn);
            this["quality"].Set(stGun.qualityType);
            this["qualitycolor"].Set(UIManager.LabelQualityColorList[stGun.quality - 1]);
            this["type"].Set(stGun.gunType);
            this["icon"].Set("weapon" + stGun.id);
        }
        else
        {
            this["name"].Set(stMaterial.name_cn);
            this["quality"].Set(stMaterial.qualityType);
            this["qualitycolor"].Set(UIManager.LabelQualityColorList[stMaterial.quality - 1]);
            this["type"].Set(stMaterial.partType);
            this["icon"].Set("WeaponPart_" + stMaterial.id);
        }
        // The quality label sits 35 units right of half the name label's width, at a fixed y of
        // -227. For example, a width of 120 gives x = 120 / 2 + 35 = 95.
        this["qualitypos"].Set(new Vector3(this["name"].target.GetComponent<UILabel>().width / 2 + 35, -227f, 0));
        if (!storePanelTPIsIn)
        {
            storePanelTPIsIn = true;
            storePanelTP.ResetToBeginning();
            storePanelTP.PlayForward();
        }
        detailInfoTP.ResetToBeginning();
        detailInfoTP.PlayForward();
        detailInfoTS.ResetToBeginning();
        detailInfoTS.PlayForward();
        detailInfoTA.ResetToBeginning();
        detailInfoTA.PlayForward();
    }

    private void UpdateWeaponList(StGun stGun, DyGun dyGun)
    {
        // Weapon events are never matched against existing cells, so each one appends a new cell.
        weaponList.Add(StoreItem.ShowStoreItem(this["grid1"].target.gameObject, StoreItem.Store_Item_Type.Weapon, this, stGun, dyGun, null, null, Select));
        this["grid1"].Set(true);
    }

    private void UpdateMaterial(StMaterial stMaterial, DyMaterial dyMaterial, bool needDestroy)
    {
        // Entries are matched by the StMaterial id.
        StoreItem item = materialList.Find((x) => { return x.stMaterial.id == stMaterial.id; });
        if (needDestroy)
        {
            // Clears the detail pane only when the removed entry is selected and the material tab
            // is open.
            if(selectedStoreItemList[1] == item && curStoreListType == 2)
            {
                this["name"].Set(string.Empty);
                this["quality"].Set(string.Empty);
                this["type"].Set(string.Empty);
                this["icon"].Set("material9999");
            }
            // The material selection slot is emptied whenever an entry is removed, whichever item
            // was selected.
            selectedStoreItemList[1] = null;
            materialList.Remove(item);
            Destroy(item.gameObject);
            this["grid2"].Set(true);
        }
        else
        {
            if (item)
            {
                item.UpdateUI(stMaterial, dyMaterial);
            }
            else
            {
                materialList.Add(StoreItem.ShowStoreItem(this["grid2"].target.gameObject, StoreItem.Store_Item_Type.Material, this, null, null, stMaterial, dyMaterial, Select));
                this["grid2"].Set(true);
            }
        }
    }

    /// <summary>
    /// Two-argument form subscribed to MapUIManager.UpdateMaterialEvent. It updates the matching
    /// entry or appends a new one and never removes an entry.
    /// </summary>
    public void UpdateMaterial(StMaterial stMaterial, DyMaterial dyMaterial)
    {
        StoreItem item = materialList.Find((x) => { return x.stMaterial.id == stMaterial.id; });
        if (item)
        {
            item.UpdateUI(stMaterial, dyMaterial);
        }
        else
        {
            materialList.Add(StoreItem.ShowStoreItem(this["grid2"].target.gameObject, StoreItem.Store_Item_Type.Material, this, null, null, stMaterial, dyMaterial, Select));
            this["grid2"].Set(true);
        }
    }

    private void OnDisable()
    {
        // A new empty list replaces the selections. StoreItems reach it through storeUI, so they
        // pick it up.
        selectedStoreItemList = new List<StoreItem>() { null, null };
        // Cleared so the store panel slides in again on the next selection.
        storePanelTPIsIn = false;
        storePanelTP.transform.localPosition = new Vector3(-347, 0, 0);
        detailInfoTP.transform.localPosition = new Vector3(-1800, 21, 0);
    }

    private void OnDestroy()
    {
        MainMenuUIManager.UpdateStoreUIWeaponListEvent -= UpdateWeaponList;
        MapUIManager.UpdateMaterialEvent -= UpdateMaterial;
        ComposeUIManager.UpdateStoreUIWeaponListEvent -= UpdateWeaponList;
        SignUpUIManager.UpdateStoreUIWeaponListEvent -= UpdateWeaponList;
        ShopUIManager.UpdateStoreUIWeaponListEvent -= UpdateWeaponList;
        ComposeUIManager.UpdateStoreUIMaterialListEvent -= UpdateMaterial;
        SignUpUIManager.UpdateStoreUIMaterialListEvent -= UpdateMaterial;
        EquipmentUIManager.UpdateStoreUIMaterialListEvent -= UpdateMaterial;
    }
}
