/*
 * Drives the equipment upgrade panel for the role with static id 1. It lists four equipment slots
 * with stars and an affordability reminder, shows the selected slot's stats and upgrade cost, and
 * spends materials and coins to raise its level. OpenEquipmentPanel instantiates the prefab and
 * calls Init, which loads the role, draws both views and subscribes to material and role events
 * from other panels; OnDestroy removes those subscriptions. ShowEquipmentDetail builds the
 * materials list and the cached static and owned material lists, and UpdateMaterialUI and
 * OnComposeSuccess read them back in the same order. Repeated upgrades are throttled through block
 * and Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Handlers how to interact with EquipmentPanel
/// </summary>
public class EquipmentUIManager : GameCtrlBase
{
    /// <summary>
    /// The role being edited. Upgrades increment its equipment levels in place, and the weapon
    /// panel's event replaces it with the instance that panel sends.
    /// </summary>
    private DyRole curDyRole;

    /// <summary>
    /// Subscribers receive the role after its properties have been recomputed and it has been
    /// written to the database.
    /// </summary>
    public delegate void UpdateDyRoleDelegate(DyRole dyRole);
    //Events when Equipment has been upgraded successfully, update current dyRole
    public static event UpdateDyRoleDelegate UpdateDyRoleEvent;

    //Current CharacterEquipment Index
    private int curEquipIndex = 1;

    //List of CS Ids of all the CharacterEquipments
    private List<int> equipInfos = new List<int>();

    //List of the Ids of the 10 Materials required to levelup (regardless of whether player has these materials or not)
    private List<int> materials = new List<int>();

    //List of the StMaterials required include Icon, Name, etc, to levelup
    private List<StMaterial> stMaterialList = new List<StMaterial>();

    //List of DyMaterials required, include ST_ID, Num
    private List<DyMaterial> dyMaterialList = new List<DyMaterial>();

    //Flag indicating whether player has enough materials to index all CharacterEquipments up one level
    private bool materialIsEnough = true;

    //Star transforms of each CharacterEquipment item in the left hand side of panel
    private List<Transform> stars = new List<Transform>();

    //StEquipment associated with the current selected EquipmentIndex
    private StUpgrade curStUpgrade;

    //The total delay for upgrade. Blocks the continuous pressing of the Upgrade button within this amount of seconds
    //i.e. allow only upgrade once for each of the index every btnBlockTime seconds
    private float btnBlockTime = 1.0f;

    //Temp
    private string[] temp;
    private int index;

    //Effect used in achieving the conitnuous star animations
    public List<TweenAlpha> star1TAList = new List<TweenAlpha>();
    /// <summary>
    /// EquipmentStarAnimation reads these three lists at the same index as star1TAList, so each
    /// must hold at least as many tweens as star1TAList.
    /// </summary>
    public List<TweenAlpha> star2TAList = new List<TweenAlpha>();
    public List<TweenAlpha> star3TAList = new List<TweenAlpha>();
    public List<TweenAlpha> star4TAList = new List<TweenAlpha>();

    private TweenScale clearRootTs;

    //Flag indicating whether upgrade button is blocked
    private bool block;

    /// <summary>
    /// Holds the Time.time of the last upgrade. Zero means no block timer is running, and Update
    /// checks that before comparing against btnBlockTime.
    /// </summary>
    private float btnBlockStartTime;

    //Handler subscribed to the weapon panel's role update event
    private WeaponUIManager.UpdateDyRoleDelegate onWeaponDyRoleUpdate;

    /// <summary>
    /// Raised once per consumed material after an upgrade. needDestroy is true when the owned count
    /// has reached zero and the record has been deleted.
    /// </summary>
    public delegate void UpdateStoreUIMaterialListDelegate(StMaterial stMaterial, DyMaterial dyMaterial,bool needDestroy);
    public static event UpdateStoreUIMaterialListDelegate UpdateStoreUIMaterialListEvent;
    //Open EquipmentPanel
    public static GameCtrlBase OpenEquipmentPanel()
    {
		// Init is called explicitly after instantiation, and the caller gets the component back
		// typed as GameCtrlBase.
		GameObject equipmentPanel = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/EquipmentPanel"));
		
        equipmentPanel.name = "EquipmentPanel";
        EquipmentUIManager equipmentUIManager = equipmentPanel.GetComponent<EquipmentUIManager>();
        equipmentUIManager.Init();
        return equipmentUIManager;
    }

    /// <summary>
    /// InitUI runs before base.Init, so the panel content is built before the base class setup.
    /// </summary>
    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    public void InitUI()
    {
        //Load current Role from database
        curDyRole = LocalDataService.GetDyRoleByStId(1);

        //Show current Role Model
        UIPlayerCtrl roleCtrl = UIPlayerCtrl.ShowUIPlayer(this["character"].target.gameObject,
           curDyRole,
           "Sakura",
           "3DUI").GetComponent<UIPlayerCtrl>();

        //Show relative CharacterEquipments
        ShowEquipments();

        //Show leftover details
        ShowEquipmentDetail();

        //Refresh when the material right hand side on screen have been upgraded
        MapUIManager.UpdateMaterialEvent += UpdateMaterialUI;

        //Refresh the current role when the weapon panel has updated it
        onWeaponDyRoleUpdate = delegate (DyRole dyRole) {
            // Only the cached reference is replaced here. The views are not redrawn until the next
            // ShowEquipments or ShowEquipmentDetail call.
            curDyRole = dyRole;
        };
        // The handler is kept in a field so OnDestroy can remove the exact same delegate instance;
        // an anonymous method written again at removal would not match it.
        WeaponUIManager.UpdateDyRoleEvent += onWeaponDyRoleUpdate;

        //Refresh when the material signup page on screen have been upgraded
        SignUpUIManager.UpdateMaterialEvent += UpdateMaterialUI;

        //Start effect of flashing CharacterEquipment stars
        StartCoroutine(EquipmentStarAnimation());

        //When this page is closed, hide the 3D UI
        onClose = delegate ()
        {
            this["3dui"].target.gameObject.SetActive(false);
        };

        //When this page is reopened, show the 3D UI again
        onReopen = delegate ()
        {
            this["3dui"].target.gameObject.SetActive(true);
        };
    }

    /// <summary>
    /// Show all the CharacterEquipments
    /// </summary>
    private void ShowEquipments()
    {
        //Reset equipment list
        equipInfos.Clear();
        // Slot order here decides every index below: slot i + 1 uses the level in equipInfos[i].
        equipInfos = new List<int>() {
            curDyRole.equipment1,
            curDyRole.equipment2,
            curDyRole.equipment3,
            curDyRole.equipment4
        };
        for (int i = 0; i < equipInfos.Count; i++)
        {
            //Collect the star containers of the 4 CharacterEquipments once
            if (stars.Count != 4)
                stars.Add(this["equip" + (i + 1) + "stars"].target.transform);
            // Each slot owns three consecutive equipment ids, chosen by level. Level 0 picks the
            // first, levels 1 to 5 the second, and 6 and above the third. Example: i = 1 at level
            // 7 gives 1 * 3 + 3 = 6.
            StEquipment stEquipment = LocalDataService.GetStEquipmentById(i * 3 + (equipInfos[i] == 0 ? 1 : equipInfos[i] <= 5 ? 2 : 3));
            this["equip" + (i + 1) + "name"].Set(stEquipment.name_cn);
            this["equip" + (i + 1) + "quality"].Set(stEquipment.qualityType);
            // quality is 1-based, so it is reduced by one to index the colour list.
            this["equip" + (i + 1) + "qualitycolor"].Set(UIManager.LabelQualityColorList[stEquipment.quality - 1]);
            // The quality tag is placed at half the name label's width plus 5 pixels, which puts
            // it just right of a centred name.
            this["equip" + (i + 1) + "qualitypos"].Set(new Vector3(this["equip" + (i + 1) + "name"].target.GetComponent<UILabel>().width / 2 + 5, -5, 0));
            this["equip" + (i + 1) + "icon"].Set("equipment" + stEquipment.id);
            for (int j = 0; j < stars[i].childCount; j++)
            {
                // Stars cycle every five levels through (level - 1) % 5 + 1. Level 5 shows 5
                // stars, level 7 shows 2, and level 0 shows none.
                stars[i].GetChild(j).gameObject.SetActive(j < (equipInfos[i] == 0 ? 0 : (equipInfos[i] - 1) % 5 + 1));
            }
            this["equip" + (i + 1) + "stars"].Set(true);
            bool showReminder = false;
            //If the CharacterEquipment is not the highest level
            if (equipInfos[i] < 10)
            {
                // Requirements for the next level are looked up by slot number and level + 1. At
                // level 10 this block is skipped, so the reminder stays off.
                StUpgrade stUpgrade = LocalDataService.GetStUpgrade(i + 1, equipInfos[i] + 1);

                //List of the 10 materials associated with this specific CharacterEquipment (Type and Index based on this CharacterEquipment)
                materials.Clear();
                materials.Add(stUpgrade.material91);
                materials.Add(stUpgrade.material92);
                materials.Add(stUpgrade.material93);
                materials.Add(stUpgrade.material94);
                materials.Add(stUpgrade.material95);
                materials.Add(stUpgrade.material96);
                materials.Add(stUpgrade.material97);
                materials.Add(stUpgrade.material98);
                materials.Add(stUpgrade.material99);
                materials.Add(stUpgrade.material100);

                #region Check whether player could afford all 10 materials
                // materials[j] holds the required count of material id 91 + j, and zero means that
                // material is not needed. Any missing or short material breaks out with the
                // reminder off. The coin price is compared only when the loop reaches j == 9
                // without breaking.
                for (int j = 0; j < 10; j++)
                {
                    //If a certain material is required
                    if (materials[j] != 0)
                    {
                        DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(j + 91);
                        if (dyMaterial == null || dyMaterial.num < materials[j])
                        {
                            //If no material found in user's DB or there is just not enough, the CharacterEquipment will not show the reminder
                            showReminder = false;
                            break;
                        }
                    }
                    //If all materials are sufficient, then check whether player's money is sufficient; if yes, show reminder
                    if (j == 9)
                    {
                        if (UIManager.playerInfo.coin >= stUpgrade.price)
                            showReminder = true;
                    }
                }
                #endregion

            }
            this["equip" + (i + 1) + "reminder"].target.gameObject.SetActive(showReminder);
        }
    }

    /// <summary>
    /// Show details about the selected CharacterEquipment
    /// </summary>
    private void ShowEquipmentDetail()
    {
        // Reset before recounting. Any required material that is missing or short clears this
        // flag, and Compose refuses to upgrade while it is false.
        materialIsEnough = true;
        // Uses the same slot-to-id mapping as ShowEquipments, with the 1-based curEquipIndex
        // reduced by one to index equipInfos.
        StEquipment curStEquipment = LocalDataService.GetStEquipmentById((curEquipIndex - 1) * 3 + (equipInfos[curEquipIndex - 1] == 0 ? 1 : equipInfos[curEquipIndex - 1] <= 5 ? 2 : 3));
        this["name"].Set(curStEquipment.name_cn);
        this["quality"].Set(curStEquipment.qualityType);
        this["qualitycolor"].Set(UIManager.LabelQualityColorList[curStEquipment.quality - 1]);
        this["qualitypos"].Set(new Vector3(this["name"].target.GetComponent<UILabel>().width / 2 + 5, -39, 0));
        this["type"].Set( curStEquipment.partType);
        this["icon"].Set("equipment" + curStEquipment.id);
        // Level 0 shows a separate blackstar node instead of the star row.
        if (equipInfos[curEquipIndex - 1] == 0)
        {
            this["blackstar"].target.gameObject.SetActive(true);
            this["stars"].target.gameObject.SetActive(false);
        }
        else
        {
            this["blackstar"].target.gameObject.SetActive(false);
            this["stars"].target.gameObject.SetActive(true);
            for (int i = 0; i < this["stars"].target.transform.childCount; i++)
            {
                this["stars"].target.transform.GetChild(i).gameObject.SetActive(i < (equipInfos[curEquipIndex - 1] == 0 ? 0 : (equipInfos[curEquipIndex - 1] - 1) % 5 + 1));
            }
            this["stars"].Set(true);

        }
        // propertyType is a comma-separated list of names, and the values come from
        // Tools.CalcEquipmentProperty for the part and current level. Names and values are paired
        // by position, and the second row is shown only when a second name exists.
        string[] propertyNamesTemp = curStEquipment.propertyType.Split(',');
        float[] propertyValuesTemp = Tools.CalcEquipmentProperty(curStEquipment.part, equipInfos[curEquipIndex - 1]);
        this["property1name"].Set(propertyNamesTemp[0]);
        this["property1value"].Set(propertyValuesTemp[0]);
        if (propertyNamesTemp.Length > 1)
        {
            this["property2"].target.gameObject.SetActive(true);
            this["property2name"].Set(propertyNamesTemp[1]);
            this["property2value"].Set(propertyValuesTemp[1]);
        }
        else
        {
            this["property2"].target.gameObject.SetActive(false);
        }

        if (equipInfos[curEquipIndex - 1] < 10)
        {
            this["upgrade"].target.gameObject.SetActive(true);
            this["max"].target.gameObject.SetActive(false);
            // The next-level requirements are looked up by the equipment's part and level + 1.
            // curStUpgrade is kept for the price checks in UpdateMaterialUI, Compose and
            // OnComposeSuccess.
            curStUpgrade = LocalDataService.GetStUpgrade(curStEquipment.part, equipInfos[curEquipIndex - 1] + 1);
            // The three lists are rebuilt together. Entry n of stMaterialList and dyMaterialList
            // then belongs to the n-th non-zero requirement in materials, and later methods walk
            // them with the same counter.
            materials.Clear();
            stMaterialList.Clear();
            dyMaterialList.Clear();
            materials.Add(curStUpgrade.material91);
            materials.Add(curStUpgrade.material92);
            materials.Add(curStUpgrade.material93);
            materials.Add(curStUpgrade.material94);
            materials.Add(curStUpgrade.material95);
            materials.Add(curStUpgrade.material96);
            materials.Add(curStUpgrade.material97);
            materials.Add(curStUpgrade.material98);
            materials.Add(curStUpgrade.material99);
            materials.Add(curStUpgrade.material100);
            int count = 0;
            for (int i = 0; i < 10; i++)
            {
                if (materials[i] != 0)
                {
                    count++;
                    StMaterial stMaterial = LocalDataService.GetStMaterialById(i + 91);
                    DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(i + 91);
                    stMaterialList.Add(stMaterial);
                    // dyMaterial is null when the player owns none of the material. The null is
                    // still stored so the lists stay aligned with the requirements.
                    dyMaterialList.Add(dyMaterial);
                    this["material" + count + "icon"].Set("WeaponPart_" + stMaterial.id);
                    this["material" + count + "name"].Set(stMaterial.name_cn);
                    // Counts are drawn as owned/required, with an NGUI colour tag on the owned
                    // part. One colour is used when the material is missing or short, another when
                    // there is enough.
                    if (dyMaterial == null)
                    {
                        this["material" + count + "num"].Set("[FF1A17FF]0[-]/" + materials[i]);
                    }
                    else if (dyMaterial.num < materials[i])
                    {
                        this["material" + count + "num"].Set("[FF1A17FF]" + dyMaterial.num + "[-]/" + materials[i]);
                    }
                    else
                    {
                        this["material" + count + "num"].Set("[32FF16FF]" + dyMaterial.num + "[-]/" + materials[i]);
                    }
                    if (dyMaterial == null || dyMaterial.num < materials[i])
                    {
                        materialIsEnough = false;
                    }
                }
            }
            bool canUpgrade = (UIManager.playerInfo.coin >= curStUpgrade.price && materialIsEnough);
            // Slot n is visible when at least n materials are required. For example, a count of 2
            // shows slots 1 and 2 and hides slot 3.
            this["material1"].target.gameObject.SetActive(count >= 1);
            this["material2"].target.gameObject.SetActive(count >= 2);
            this["material3"].target.gameObject.SetActive(count >= 3);
            this["materials"].Set(true);
            this["price"].Set(curStUpgrade.price);
            // The button is tinted and its effect shown only when the coins and every material
            // suffice.
            this["upgradeBtnbg"].Set(canUpgrade ? UIManager.tagSelectColor : UIManager.tagNormalColor);
            this["upgradeBtnlabel"].Set(canUpgrade ? UIManager.tagSelectColor : UIManager.tagNormalColor);
            this["upgradeEffect"].target.gameObject.SetActive(canUpgrade);
        }
        else
        {
            this["upgrade"].target.gameObject.SetActive(false);
            this["max"].target.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Press equipments to see details about it
    /// </summary>
    /// <param name="index">CharacterEquipment Index</param>
    public void SelectEquipment(string index)
    {
        GameAudioManager.PlayBGM("ui_click");
        //Equipments 5 and 6 are not available yet
        if (index.Equals("5") || index.Equals("6")){
            MessageBoxCtrl.ShowUp("暂未开放,敬请期待!",null);
            return;
        }
        //If the selected CharacterEquipment is NOT the one being shown on screen, then change it
        if (curEquipIndex != int.Parse(index))
        {
            this["equip" + curEquipIndex + "select"].target.gameObject.SetActive(false);
            curEquipIndex = int.Parse(index);
            this["equip" + curEquipIndex + "select"].target.gameObject.SetActive(true);
            ShowEquipmentDetail();
        }
    }

    /// <summary>
    /// Update all the Material items displayed on page
    /// </summary>
    /// <param name="stMaterial">Material that has changed by other panels</param>
    /// <param name="dyMaterial">Material that has changed by other panels</param>
    public void UpdateMaterialUI(StMaterial stMaterial, DyMaterial dyMaterial)
    {
        // Ids below 91 fall outside the 91 to 100 range this panel requires for upgrades, so such
        // updates are ignored.
        if (stMaterial.id < 91) return;
        // Redraws from the lists built by the last ShowEquipmentDetail. Only the cached owned
        // record whose static id matches the changed material is replaced, then materialIsEnough
        // and the button state are recomputed.
        materialIsEnough = true;
        int count = 0;
        for (int j = 0; j < 10; j++)
        {
            if (materials[j] != 0)
            {
                count++;
                this["material" + count + "icon"].Set("WeaponPart_" + stMaterialList[count - 1].id);
                this["material" + count + "name"].Set(stMaterialList[count - 1].name_cn);
                if (stMaterialList[count - 1].id == stMaterial.id)
                {
                    dyMaterialList[count - 1] = dyMaterial;
                }
                if (dyMaterialList[count - 1] == null)
                {
                    this["material" + count + "num"].Set("[FF1A17FF]0[-]/" + materials[j]);
                }
                else if (dyMaterialList[count - 1].num < materials[j])
                {
                    this["material" + count + "num"].Set("[FF1A17FF]" + dyMaterialList[count - 1].num + "[-]/" + materials[j]);
                }
                else
                {
                    this["material" + count + "num"].Set("[32FF16FF]" + dyMaterialList[count - 1].num + "[-]/" + materials[j]);
                }
                if (dyMaterialList[count - 1] == null || dyMaterialList[count - 1].num < materials[j])
                {
                    materialIsEnough = false;
                }
            }
        }
        bool canUpgrade = (UIManager.playerInfo.coin >= curStUpgrade.price && materialIsEnough);
        this["upgradeBtnbg"].Set(canUpgrade ? UIManager.tagSelectColor : UIManager.tagNormalColor);
        this["upgradeBtnlabel"].Set(canUpgrade ? UIManager.tagSelectColor : UIManager.tagNormalColor);
        this["upgradeEffect"].target.gameObject.SetActive(canUpgrade);
    }

    /// <summary>
    /// Coroutine, control the effect of current display CharacterEquipment stars continuous flashing
    /// </summary>
    private IEnumerator EquipmentStarAnimation()
    {
        
        // Runs for the panel's lifetime. Each pass restarts the four star tweens at index i and
        // waits 0.25 s before moving to the next index, and the outer loop starts again from index
        // 0.
        while (true)
        {
            int i = 0;
            while (i < star1TAList.Count)
            {
                star1TAList[i].ResetToBeginning();
                star1TAList[i].PlayForward();
                star2TAList[i].ResetToBeginning();
                star2TAList[i].PlayForward();
                star3TAList[i].ResetToBeginning();
                star3TAList[i].PlayForward();
                star4TAList[i].ResetToBeginning();
                star4TAList[i].PlayForward();
                yield return new WaitForSeconds(0.25f);
                i++;
            }
            
        }
    }

    /// <summary>
    /// Upgrade CharacterEquipment
    /// </summary>
    public void Compose()
    {
        // The checks run in order: materials, then the post-upgrade block, then coins. A blocked
        // press returns silently, without a message.
        GameAudioManager.PlayBGM("ui_click");
        //Check if all prerequisite meet
        if (!materialIsEnough)
        {
            MessageBoxCtrl.ShowUp("材料不足!",null);
            return;
        }
        if (block)
        {
            return;
        }
        if (UIManager.playerInfo.coin >= curStUpgrade.price)
        {
            OnComposeSuccess();
        }
        else
        {
            MessageBoxCtrl.ShowUp("金币不足!",null);
        }


    }

    /// <summary>
    /// Events when CharacterEquipment Upgrade successfully, update user's basic info, update DB
    /// </summary>
    private void OnComposeSuccess()
    {
        GameAudioManager.PlayBGM("ui_equipmentupgrade");
        // j walks dyMaterialList and stMaterialList while i walks materials, matching the pairing
        // built in ShowEquipmentDetail. Compose only calls this with materialIsEnough true, so
        // every entry is non-null and holds at least its requirement.
        int j = 0;
        for (int i = 0; i < 10; i++)
        {
            if (materials[i] != 0)
            {
                dyMaterialList[j].num -= materials[i];
                // A count of exactly zero deletes the record instead of saving it, and the event
                // below then passes true for needDestroy.
                if (dyMaterialList[j].num == 0)
                {
                    LocalDataService.DeleteDyMaterial(dyMaterialList[j]);
                }
                else
                {
                    LocalDataService.UpdateDyMaterial(dyMaterialList[j]);
                }
                UpdateStoreUIMaterialListEvent?.Invoke(stMaterialList[j], dyMaterialList[j], dyMaterialList[j].num == 0 ? true : false);
                j++;
            }
        }

        //Update current dyRole in local list
        if (curEquipIndex == 1)
        {
            curDyRole.equipment1++;
        }
        else if (curEquipIndex == 2)
        {
            curDyRole.equipment2++;
        }
        else if (curEquipIndex == 3)
        {
            curDyRole.equipment3++;
        }
        else if(curEquipIndex == 4)
        {
            curDyRole.equipment4++;
        }
        // The level is raised first, and Tools.CalcRoleProperty then recomputes the role from its
        // new equipment. The role is saved and broadcast only after that, so listeners never see
        // the old properties.
        curDyRole = Tools.CalcRoleProperty(curDyRole);
        LocalDataService.UpdateDyRole(curDyRole);

        //Notify other pages upgrade
        UpdateDyRoleEvent?.Invoke(curDyRole);
        // Coins are deducted after the role event and before the views are rebuilt, so the
        // refreshed button state already reflects the new balance.
        UIManager.playerInfo.coin -= curStUpgrade.price;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);

        // Effects are spawned on the panel, on the selected slot's star row and on the detail star
        // row.
        NGUITools.AddChild(this.gameObject, Resources.Load<GameObject>(PathTool.GetPathByResType(Resource_Type_Enum.E_UIEffect,"Effect_UpgradeSuccess")));
        NGUITools.AddChild(this["equip" + curEquipIndex + "stars"].target.gameObject, Resources.Load<GameObject>(PathTool.GetPathByResType(Resource_Type_Enum.E_UIEffect, "Effect_EquipmentLevelUp")));
        NGUITools.AddChild(this["stars"].target.gameObject, Resources.Load<GameObject>(PathTool.GetPathByResType(Resource_Type_Enum.E_UIEffect, "Effect_EquipmentLevelUp")));
        // Both views are rebuilt from the updated role. ShowEquipmentDetail runs last, so
        // materials and curStUpgrade describe the next level of the selected slot.
        ShowEquipments();
        ShowEquipmentDetail();
        UIManager.currentCommonPanel.UpdateMoney();
        // Starts the block window that Update checks. Presses within btnBlockTime, which is 1 s,
        // return early in Compose.
        btnBlockStartTime = Time.time;
        block = true;
    }
    void Update()
    {
        // Once btnBlockTime seconds have passed since the last upgrade, the timer is cleared and
        // the button accepts presses again. Example: after an upgrade at 12.0 s, presses are
        // ignored until a frame at or after 13.0 s.
        if (btnBlockStartTime != 0 && ((Time.time - btnBlockStartTime) >= btnBlockTime))
        {
            btnBlockStartTime = 0;
            block = false;
        }
    }

    void OnDestroy()
    {
        // Removes the same handlers InitUI added, so the static events stop calling into this
        // destroyed panel.
        MapUIManager.UpdateMaterialEvent -= UpdateMaterialUI;
        WeaponUIManager.UpdateDyRoleEvent -= onWeaponDyRoleUpdate;
        SignUpUIManager.UpdateMaterialEvent -= UpdateMaterialUI;
    }

}
