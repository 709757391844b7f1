/*
 * Runs the weapon assembly screen: the player fills five part slots, one per material part, from
 * owned materials, then spends coins to roll a result that is either nothing, weapon pieces or a
 * new gun with adjusted stats. Owned materials are held in three parallel per-part lists (static
 * data, player data, list items). ShowMaterialList fills them, UpdateMaterialUI extends them from
 * other screens' events, and Compose shrinks them as materials are used up. Filling a slot goes
 * through SelectMaterial, a fly-in effect and then OnSelectMaterial, which enables assembly and
 * calls CalcComposeProbability once all five slots hold a material. Compose spends the materials,
 * rolls each slot and then the gun, stores the outcome, raises the static events and starts
 * ComposeAnimation, whose popup callback clears the slots and releases the static animation lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ComposeUIManager : GameCtrlBase
{
    /// <summary>
    /// Currently shown material tab, 1 to 5 as parsed by SelectMaterialType; 0 means no tab has
    /// been selected yet, so there is no previous tab to reset.
    /// </summary>
    private int curMaterialType;

    /// <summary>
    /// Owned-material list items per part, at index part-1. Together with stMaterialList and
    /// dyMaterialList it forms three parallel lists: entry k of each part list describes the same
    /// material, so any add or removal has to touch all three at the same index.
    /// </summary>
    private List<List<MaterialListItem>> materialCtrlList = new List<List<MaterialListItem>>
    {
        new List<MaterialListItem>(), new List<MaterialListItem>(), new List<MaterialListItem>(), new List<MaterialListItem>(), new List<MaterialListItem>(),
    };

    /// <summary>
    /// One slot per part, at index part-1. This class only reads and clears these slots;
    /// SelectMaterial reads the slot for the material's part as its effect start position, so that
    /// slot is expected to hold a list item by then.
    /// </summary>
    public List<MaterialListItem> selectedsMaterialCtrlList = new List<MaterialListItem>
    {
        null, null, null, null, null
    };

    /// <summary>
    /// Static material data per part, parallel to materialCtrlList; UpdateMaterialUI searches it by
    /// id to tell a new material from a count change.
    /// </summary>
    private List<List<StMaterial>> stMaterialList = new List<List<StMaterial>>
    {
        new List<StMaterial>(), new List<StMaterial>(), new List<StMaterial>(), new List<StMaterial>(), new List<StMaterial>(),
        
    };

    /// <summary>
    /// Player-owned material records per part, parallel to the other two lists; Compose searches it
    /// by st_id to find the entry to update or delete.
    /// </summary>
    private List<List<DyMaterial>> dyMaterialList = new List<List<DyMaterial>>
    {
        new List<DyMaterial>(), new List<DyMaterial>(), new List<DyMaterial>(), new List<DyMaterial>(), new List<DyMaterial>(),
    };

    /// <summary>
    /// The five assembly slots, with index i holding part i+1 as built by ShowComposeMaterialList;
    /// CalcComposeProbability, Compose and ComposeAnimation all assume every slot is filled.
    /// </summary>
    private List<MaterialInfoItem> materialInfoList = new List<MaterialInfoItem>();

    /// <summary>
    /// True only while all five slots hold a material, as checked in OnSelectMaterial; Compose
    /// refuses to run without it.
    /// </summary>
    private bool canCompose = true;

    /// <summary>
    /// Count of slotted materials per quality value, rebuilt by CalcComposeProbability; the keys
    /// are qualities, not prefixes.
    /// </summary>
    private Dictionary<int,int> partPrefixDic = new Dictionary<int, int>();

    /// <summary>
    /// Success chance in percent for each slot, aligned with materialInfoList and read by Compose.
    /// </summary>
    private List<int> everyPartComposeProbability = new List<int>();

    /// <summary>
    /// Shared by every instance: while true, SelectMaterialType and Compose return at once, so tabs
    /// and assembly stay locked until the result popup callback in ComposeAnimation clears it.
    /// </summary>
    public static bool isComposeAnimationPlaying = false;

    /// <summary>
    /// Success flag per slotted material from the latest Compose; ComposeAnimation looks results up
    /// by each slot's material.
    /// </summary>
    private Dictionary<StMaterial, bool> composeResult = new Dictionary<StMaterial, bool>();

    /// <summary>
    /// Successful and failed materials of the latest roll, each sorted by ascending quality. The
    /// successful count, 3 to 5, picks the row of each change table below through Count-3.
    /// </summary>
    private List<StMaterial> composeSuccessedStMaterialList = new List<StMaterial>();

    private List<StMaterial> composeFailedStMaterialList = new List<StMaterial>();

    /// <summary>
    /// Weights in percent for how many stat changes a new gun gets, one row per success count 3, 4
    /// and 5. Each row sums to 100, and its columns line up with composePropertyChangeCountList.
    /// Example: with 3 successes and a roll of 35, the running total goes 10, 30, 50, so column 2
    /// is chosen and the gun gets two weakened stats. The 5-success row gives negative counts no
    /// weight.
    /// </summary>
    private List<List<int>> composePropertyChangeRatioList = new List<List<int>>
    {
        new List<int>{10,20,20,20,20,7,2,1,0},
        new List<int>{2,4,7,7,40,14,14,8,4},
        new List<int>{0,0,0,0,30,20,20,20,10},
    };

    /// <summary>
    /// Change count per weight column: negative counts weaken stats, positive counts enhance them,
    /// and 0 leaves the base stats as they are.
    /// </summary>
    private List<int> composePropertyChangeCountList = new List<int>{-4,-3,-2,-1,0,1,2,3,4};

    /// <summary>
    /// Enhancement size in percent, given as min and max for success counts 3, 4 and 5.
    /// </summary>
    private List<List<float>> composePropertyEnhancedRangeList = new List<List<float>>
    {
        new List<float>{5f,15f},
        new List<float>{10f,20f},
        new List<float>{15f,25f},
    };

    /// <summary>
    /// Weakening size in percent for success counts 3, 4 and 5; Compose negates the rolled value.
    /// The 5-success row is never reached, since its weight row gives negative counts no chance.
    /// </summary>
    private List<List<float>> composePropertyAttenuateRangeList = new List<List<float>>
    {
        new List<float>{15f,25f},
        new List<float>{5f,15f},
        new List<float>{0f,0f},
    };

    /// <summary>
    /// Stat names, two per part: part p owns entries (p-1)*2 and (p-1)*2+1, so part 1 maps to
    /// attackdamage and hitrating and part 5 maps to stability and range. The names match the
    /// switch cases in Compose, and their order lines up with gunPrefixList.
    /// </summary>
    private List<string> composePropertyChangeList = new List<string>
    {
        "attackdamage","hitrating","criticalstrike","criticalstrikedamage","lethality","attackspeed","bulletcount","reloadtime","stability","range"
    };

    /// <summary>
    /// Name prefixes per stat, in the same order as composePropertyChangeList. Entry 0 is used when
    /// the stat with the largest change was enhanced, and entry 1 when it was weakened.
    /// </summary>
    private List<List<string>> gunPrefixList = new List<List<string>>
    {
        new List<string>{ "危险的","损坏的"},
        new List<string>{ "精准的","粗糙的"},
        new List<string>{ "愤怒的","低调的"},
        new List<string>{ "凶猛的","受伤的"},
        new List<string>{ "锐利的","无力的"},
        new List<string>{ "迅捷的","迟钝的"},
        new List<string>{ "朴实的","平庸的"},
        new List<string>{ "便捷的","繁琐的"},
        new List<string>{ "稳定的","失常的"},
        new List<string>{ "阴险的","保守的"},
    };

    /// <summary>
    /// Stats picked for the new gun in the latest roll, parallel to the local changeRangeList in
    /// Compose.
    /// </summary>
    private List<string> propertyChangeList = new List<string>();

    /// <summary>
    /// Result handed to ComposeResultPopup: the new gun's static and player data, or the piece flag
    /// and piece count when pieces were produced instead.
    /// </summary>
    private StGun composeSuccessedStGun;
    private DyGun composeSuccessedDyGun;

    private bool isWeaponPiece;
    private int weaponPieceCount;

    /// <summary>
    /// Side panels that slide in on the first tab selection and slide out through PlayReverse while
    /// assembly runs.
    /// </summary>
    public TweenPosition leftPanelTP;
    public TweenPosition rightPanelTP;

    /// <summary>
    /// Whether the side panels have been slid in since the last OnDisable; it keeps
    /// SelectMaterialType from replaying the slide on every tab switch.
    /// </summary>
    private bool rightPanelIsIn;

    /// <summary>
    /// Tweens replayed on each tab change to animate the newly shown material panel.
    /// </summary>
    public TweenPosition subPanelTP;
    public TweenAlpha subPanelTA;

    /// <summary>
    /// Fade played after all slot animations finish in ComposeAnimation.
    /// </summary>
    public TweenAlpha composeTA;

    public delegate void UpdateWeaponUIDelegate(StGun stGun, DyGun dyGun);
    /// <summary>
    /// Raised after a gun is assembled, with the stored record read back through
    /// LocalDataService.GetLastDyGun.
    /// </summary>
    public static event UpdateWeaponUIDelegate UpdateWeaponUIEvent;

    public delegate void UpdateStoreUIWeaponListDelegate(StGun stGun, DyGun dyGun);
    /// <summary>
    /// Raised after a gun is assembled, with the DyGun object built in Compose.
    /// </summary>
    public static event UpdateStoreUIWeaponListDelegate UpdateStoreUIWeaponListEvent;

    public delegate void UpdateStoreUIMaterialListDelegate(StMaterial stMaterial, DyMaterial dyMaterial, bool needDestroy);
    /// <summary>
    /// Raised once per slot in Compose after its count drops; needDestroy is true when the count
    /// reached zero.
    /// </summary>
    public static event UpdateStoreUIMaterialListDelegate UpdateStoreUIMaterialListEvent;

    /// <summary>
    /// Instantiates the panel prefab under the UI root, initialises its ComposeUIManager and
    /// returns it. Init has to run here, because it builds every list and slot that the other
    /// methods index.
    /// </summary>
    public static GameCtrlBase OpenComposePanel()
    {
        GameObject obj = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/ComposePanel"));
        obj.name = "ComposePanel";
        ComposeUIManager composeUI = obj.GetComponent<ComposeUIManager>();
        composeUI.Init();
        return composeUI;
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    /// <summary>
    /// Order matters here: the material lists and slots must exist before SelectMaterialType opens
    /// tab 1. The final OnDisable then parks the panels and resets rightPanelIsIn, so tab 1 stays
    /// selected but the next tab click replays the slide-in.
    /// </summary>
    private void InitUI()
    {
        ShowMaterialList();
        ShowComposeMaterialList();
        SelectMaterialType("1");

        // Material changes made on other screens reach this panel through these static events;
        // OnDestroy removes the handlers so the events stop calling into a destroyed panel.
        MapUIManager.UpdateMaterialEvent += UpdateMaterialUI;
        SignUpUIManager.UpdateMaterialEvent += UpdateMaterialUI;

        // Closing hides the 3D view and empties the slots through OnDisable; reopening only shows
        // the 3D view again, so the slots start empty.
        onClose = () => { this["3dui"].target.gameObject.SetActive(false); OnDisable(); };
        onReopen = () => { this["3dui"].target.gameObject.SetActive(true); };

        OnDisable();
    }

    /// <summary>
    /// Sorts every owned weapon material into its part's three parallel lists and creates its list
    /// item under the grid named materialGrid plus the part number. A part outside 1 to 5 would
    /// index past the five lists.
    /// </summary>
    private void ShowMaterialList()
    {
        List<DyMaterial> playerDyMaterials = LocalDataService.GetWeaponDyMaterials();
        for (int i = 0; i < playerDyMaterials.Count; i++)
        {
            StMaterial stMaterial = LocalDataService.GetStMaterialById(playerDyMaterials[i].st_id);
            stMaterialList[stMaterial.part-1].Add(stMaterial);
            dyMaterialList[stMaterial.part-1].Add(playerDyMaterials[i]);
            materialCtrlList[stMaterial.part-1].Add(MaterialListItem.ShowMaterial(this["materialGrid"+stMaterial.part].target.gameObject, this, stMaterial, playerDyMaterials[i], SelectMaterial));
        }
    }

    private void ShowComposeMaterialList()
    {
        for (int i = 0; i < 5; i++)
        {
            // Binds one slot item to each of the first five children of composeMaterialGrid,
            // passing the slot index and the tab and removal callbacks.
            materialInfoList.Add(MaterialInfoItem.ShowMaterial(this["composeMaterialGrid"].target.transform.GetChild(i).gameObject, i, null, SelectMaterialType,RemoveComposeMaterial,true));
        }
    }

    /// <summary>
    /// Called with the tab number as text. The first call after OnDisable slides both side panels
    /// in. Switching tabs resets the old tab's colors and hides its panel, then highlights the new
    /// one. Clicking the current tab only does the slide-in, if it is due. Example: going from tab
    /// 2 to "4" resets the tag2 keys, hides materialPanel2 and shows materialPanel4.
    /// </summary>
    public void SelectMaterialType(string index)
    {
        if (isComposeAnimationPlaying)
        {
            return;
        }
        if (!rightPanelIsIn)
        {
            rightPanelIsIn = true;
            leftPanelTP.ResetToBeginning();
            leftPanelTP.PlayForward();
            rightPanelTP.ResetToBeginning();
            rightPanelTP.PlayForward();
        }

        if (curMaterialType == int.Parse(index))
        {
            return;
        }
        
        if (curMaterialType != 0)
        {
            this["tag" + curMaterialType + "bgcolor"].Set(UIManager.tagNormalColor);
            this["tag" + curMaterialType + "labelcolor"].Set(UIManager.tagNormalColor);
            this["materialPanel" + curMaterialType].target.gameObject.SetActive(false);
        }
        
        curMaterialType = int.Parse(index);
        this["tag" + curMaterialType + "bgcolor"].Set(UIManager.tagSelectColor);
        this["tag" + curMaterialType + "labelcolor"].Set(UIManager.tagSelectColor);
        this["materialPanel" + curMaterialType].target.gameObject.SetActive(true);

        subPanelTP.ResetToBeginning();
        subPanelTP.PlayForward();
        
        subPanelTA.ResetToBeginning();
        subPanelTA.PlayForward();
    }

    /// <summary>
    /// Picking a material that is already in its part's slot is ignored. Otherwise a fly-in effect
    /// starts at the selected list item and tweens toward the slot. UISelectMaterialEffect receives
    /// OnSelectMaterial as its callback, so the slot is filled by that callback and not here.
    /// </summary>
    public void SelectMaterial(StMaterial stMaterial, DyMaterial dyMaterial)
    {
        if (materialInfoList[stMaterial.part - 1].stMaterial != null
            && materialInfoList[stMaterial.part - 1].stMaterial.id == stMaterial.id)
        {
            return;
        }

        GameObject obj = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("New/Effect/UI/Effect_SelectMaterial"));
        obj.transform.position = new Vector2(selectedsMaterialCtrlList[stMaterial.part - 1].transform.position.x, selectedsMaterialCtrlList[stMaterial.part - 1].transform.position.y);
        TweenPosition tp = obj.GetComponent<TweenPosition>();
        tp.from = obj.transform.localPosition;
        // The target is the slot's world x and y scaled by 540, while the start point is taken
        // from the effect's local position.
        tp.to = new Vector2(materialInfoList[stMaterial.part - 1].transform.position.x, materialInfoList[stMaterial.part - 1].transform.position.y)*540;
        
        tp.PlayForward();
        obj.GetComponent<UISelectMaterialEffect>().Build(stMaterial, dyMaterial, OnSelectMaterial);
    }

    /// <summary>
    /// Fills the slot for the material's part, then checks all five slots again: any empty slot
    /// disables assembly. Probabilities are computed only once all slots are filled, since
    /// CalcComposeProbability reads the material of every slot.
    /// </summary>
    private void OnSelectMaterial(StMaterial stMaterial, DyMaterial dyMaterial)
    {
        materialInfoList[stMaterial.part-1].UpdateUI(stMaterial, dyMaterial);

        canCompose = true;
        for (int i = 0; i < materialInfoList.Count; i++)
        {
            if (materialInfoList[i].stMaterial == null)
            {
                canCompose = false;
                break;
            }
        }

        if (canCompose)
        {
            //计算合成概率
            CalcComposeProbability();
        }
        
        this["composeBtnbg"].Set(canCompose ? UIManager.tagSelectColor : UIManager.tagNormalColor);
        this["composeBtnlabel"].Set(canCompose ? UIManager.tagSelectColor : UIManager.tagNormalColor);
        this["composeBtnEffect"].target.gameObject.SetActive(canCompose);
        // Hides the hint arrow of the slot just filled; RemoveComposeMaterial shows it again.
        this["arrow" + stMaterial.part].target.gameObject.SetActive(false);

    }

    /// <summary>
    /// Handler for material changes made on other screens; ids of 91 and above are ignored. A
    /// material not yet listed for its part is appended to all three parallel lists with a new list
    /// item. A known material has its player record replaced and its shown count refreshed.
    /// </summary>
    private void UpdateMaterialUI(StMaterial stMaterial, DyMaterial dyMaterial)
    {
        if (stMaterial.id >= 91)
        {
            return;
        }

        int index = -1;
        index = stMaterialList[stMaterial.part - 1].FindIndex(x => x.id == stMaterial.id);
        if (index == -1)
        {
            stMaterialList[stMaterial.part - 1].Add(stMaterial);
            dyMaterialList[stMaterial.part - 1].Add(dyMaterial);
            materialCtrlList[stMaterial.part - 1].Add(MaterialListItem.ShowMaterial(this["materialGrid" + stMaterial.part].target.gameObject, this, stMaterial, dyMaterial, SelectMaterial));
            this["materialGrid" + stMaterial.part].Set(true);
        }
        else
        {
            dyMaterialList[stMaterial.part - 1][index] = dyMaterial;
            materialCtrlList[stMaterial.part - 1][index].UpdateMaterialCount(dyMaterial);
        }
    }

    /// <summary>
    /// Slot callback for removing a part: it unselects and clears that part's list item and
    /// disables assembly, since a slot is now empty. Probabilities are computed again when
    /// OnSelectMaterial fills all five slots.
    /// </summary>
    private void RemoveComposeMaterial(int part)
    {
        if (selectedsMaterialCtrlList[part - 1] != null) selectedsMaterialCtrlList[part - 1].UnSelect();
        selectedsMaterialCtrlList[part - 1] = null;

        canCompose = false;
        this["composeBtnbg"].Set(UIManager.tagNormalColor);
        this["composeBtnlabel"].Set(UIManager.tagNormalColor);
        this["composeBtnEffect"].target.gameObject.SetActive(false);
        this["arrow" + part].target.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs as Unity's OnDisable and is also called from InitUI and onClose. It empties every
    /// filled slot, unselects the list items, disables the assembly button, and parks both side
    /// panels at fixed positions with their tweens turned off. Setting rightPanelIsIn to false
    /// makes the next SelectMaterialType slide the panels in again.
    /// </summary>
    private void OnDisable()
    {
        for (int i = 0; i < materialInfoList.Count; i++)
        {
            if (materialInfoList[i].stMaterial != null)
            {
                materialInfoList[i].Remove(true);
            }
            if (selectedsMaterialCtrlList[i] != null)
            {
                selectedsMaterialCtrlList[i].UnSelect();
                selectedsMaterialCtrlList[i] = null;
            }
        }

        this["composeBtnbg"].Set(UIManager.tagNormalColor);
        this["composeBtnlabel"].Set(UIManager.tagNormalColor);
        this["composeBtnEffect"].target.gameObject.SetActive( false);
        canCompose = false;
        rightPanelIsIn = false;
        leftPanelTP.enabled = false;
        rightPanelTP.enabled = false;
        leftPanelTP.transform.localPosition = new Vector3(318f, 0f, 0f);
        rightPanelTP.transform.localPosition = new Vector3(1500f, 0f, 0f);
    }

    public void OpenTips(string index)
    {
        ComposeTipsPopup.OpenComposeTipsPopup(index);
    }

    /// <summary>
    /// Each slot's success chance starts at 50 and rises by 5 points for every other slotted
    /// material of the same quality. Example: qualities 2, 2, 3, 3, 3 give 55 to both quality-2
    /// slots and 60 to the three quality-3 slots; five materials of one quality give 70 each. All
    /// five slots must be filled.
    /// </summary>
    private void CalcComposeProbability()
    {
        //计算每个零件品质出现的次数
        partPrefixDic.Clear();
        everyPartComposeProbability = new List<int> {50,50,50,50,50};
        for (int i = 0; i < materialInfoList.Count; i++)
        {
            if (partPrefixDic.ContainsKey(materialInfoList[i].stMaterial.quality))
            {
                partPrefixDic[materialInfoList[i].stMaterial.quality] += 1;
            }
            else
            {
                partPrefixDic.Add(materialInfoList[i].stMaterial.quality, 1);
            }
        }

        //计算每个零件的合成概率
        for (int i = 0; i < materialInfoList.Count; i++)
        {
            everyPartComposeProbability[i] = 50 + (partPrefixDic[materialInfoList[i].stMaterial.quality]-1)*5;
        }
    }

    /// <summary>
    /// Entry point for assembly. Guards: it does not run during the animation, it needs all five
    /// slots filled, and it needs more than 100 coins (exactly 100 is refused). It charges 100
    /// coins, slides the panels out, rolls and spends each slot's material, and then decides the
    /// result from the number of successes. Fewer than 3 successes fail; otherwise a gun quality is
    /// rolled that yields either weapon pieces or a new gun.
    /// </summary>
    public void Compose()
    {
        if (isComposeAnimationPlaying)
        {
            return;
        }
        if (!canCompose)
        {
            MessageBoxCtrl.ShowUp("请放入足够的材料!");
            return;
        }

        if (UIManager.playerInfo.coin <= 100)
        {
            MessageBoxCtrl.ShowUp("金币不足!");
            return;
        }

        UIManager.playerInfo.coin -= 100;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        UIManager.currentCommonPanel.UpdateMoney();

        leftPanelTP.PlayReverse();
        rightPanelTP.PlayReverse();

        string log = string.Empty;
        //合成事件
        composeResult.Clear();
        for (int i = 0; i < materialInfoList.Count; i++)
        {
            log = "第" + (i + 1) + "个零件成功几率:" + everyPartComposeProbability[i] + "%";
            Debug.Log(log);
            // Random.Range with int arguments excludes the upper bound, so the roll is 1 to 100,
            // and a chance of 55 succeeds on 55 of the 100 values.
            composeResult.Add(materialInfoList[i].stMaterial, Random.Range(1,101)<= everyPartComposeProbability[i]);
            //更新材料
            materialInfoList[i].dyMaterial.num--;
            UpdateStoreUIMaterialListEvent?.Invoke(materialInfoList[i].stMaterial, materialInfoList[i].dyMaterial,materialInfoList[i].dyMaterial.num==0);
            // When the count reaches zero, the record is deleted, its list item is destroyed, and
            // its entry is removed from all three parallel lists at the same index, which keeps
            // them aligned. The search runs through every part's list by st_id and stops at the
            // first match.
            if (materialInfoList[i].dyMaterial.num == 0)
            {
                for (int j = 0; j < dyMaterialList.Count; j++)
                {
                    int index = -1;
                    index = dyMaterialList[j].FindIndex(z => z.st_id == materialInfoList[i].dyMaterial.st_id);
                    if (index != -1)
                    {
                        LocalDataService.DeleteDyMaterial(dyMaterialList[j][index]);
                        Destroy(materialCtrlList[j][index].gameObject);
                        materialCtrlList[j].Remove(materialCtrlList[j][index]);
                        this["materialGrid" + (j + 1)].Set(true);
                        stMaterialList[j].Remove(stMaterialList[j][index]);
                        dyMaterialList[j].Remove(dyMaterialList[j][index]);
                        break;
                    }
                }
            }
            else
            {
                // Otherwise the stored record and its list item count are updated, and the list
                // entry is then set to the slot's record.
                for (int j = 0; j < dyMaterialList.Count; j++)
                {
                    int index = -1;
                    index = dyMaterialList[j].FindIndex(z => z.st_id == materialInfoList[i].dyMaterial.st_id);
                    if (index != -1)
                    {
                        LocalDataService.UpdateDyMaterial(dyMaterialList[j][index]);
                        materialCtrlList[j][index].UpdateMaterialCount(dyMaterialList[j][index]);
                        dyMaterialList[j][index] = materialInfoList[i].dyMaterial;
                        break;
                    }
                }
            }
        }
        //合成配件逻辑
        log = "合成成功的零件:";
        composeSuccessedStMaterialList.Clear();
        composeFailedStMaterialList.Clear();
        Dictionary<int,int> composeSuccessedStMaterialPrefixCountDic = new Dictionary<int, int>();
        Dictionary<int, float> composeSuccessedStMaterialPrefixPropertyChangeDic = new Dictionary<int, float>();
        // Splits the rolled materials into successes and failures.
        foreach (var e in composeResult)
        {
            if (e.Value)
            {
                log += e.Key.qualityType+"-"+e.Key.name_cn+",";
                composeSuccessedStMaterialList.Add(e.Key);

                if (composeSuccessedStMaterialPrefixCountDic.ContainsKey(e.Key.prefix))
                {
                    composeSuccessedStMaterialPrefixCountDic[e.Key.prefix]++;
                }
                else
                {
                    composeSuccessedStMaterialPrefixCountDic.Add(e.Key.prefix,1);
                    composeSuccessedStMaterialPrefixPropertyChangeDic.Add(e.Key.prefix,0f);
                }

            }
            else
            {
                composeFailedStMaterialList.Add(e.Key);
            }
        }
        Debug.Log(log);

        // Both lists are sorted by ascending quality, so later code treats the first quality group
        // it meets as the lowest one.
        composeSuccessedStMaterialList.Sort((x,y)=>
        {
            return x.quality.CompareTo(y.quality);
        });

        composeFailedStMaterialList.Sort((x, y) =>
        {
            return x.quality.CompareTo(y.quality);
        });

        // Three or more successes are needed for any result; the count, 3 to 5, also picks the row
        // of every change table through Count-3.
        if (composeSuccessedStMaterialList.Count >= 3)
        {
            int CCount = 0;
            int BCount = 0;
            int ACount = 0;

            // Only qualities 2, 3 and 4 are counted, as C, B and A; other qualities count toward
            // the total but fall into no bucket.
            for (int i = 0; i < composeSuccessedStMaterialList.Count; i++)
            {
                switch (composeSuccessedStMaterialList[i].quality)
                {
                    case 2:
                        CCount++;
                        break;
                    case 3:
                        BCount++;
                        break;
                    case 4:
                        ACount++;
                        break;
                }
            }

            log = "合成成功零件品质:C" + CCount + "个,B" + BCount + "个,A" + ACount + "个";
            Debug.Log(log);

            // Share of each bucket among the successes, as fractions of 1.
            List<float> gunQualityList = new List<float>{(float)CCount / composeSuccessedStMaterialList.Count, (float)BCount / composeSuccessedStMaterialList.Count, (float)ACount / composeSuccessedStMaterialList.Count };
            log = "合成枪械品质几率:C" + gunQualityList[0] + "%,B" + gunQualityList[1] + "%,A" + gunQualityList[2] + "%";
            Debug.Log(log);

            int gunQuality = 1;
            log = "随机数:";
            // Cumulative pick: the first bucket whose running total reaches the roll sets the
            // quality to i+2. Example: successes C, C, A give 0.667, 0, 0.333; a roll of 0.8
            // passes 0.667 twice and stops at 1.0, so the quality is 4. If uncounted qualities
            // leave the total below the roll, the quality stays 1 and the next line raises it to
            // 2.
            float ratio = Random.Range(0f, 1f);
            log += ratio + " ";
            float tempRatio = 0;
            for (int i = 0; i < gunQualityList.Count; i++)
            {
                tempRatio += gunQualityList[i];
                if (ratio <= tempRatio)
                {                 
                    gunQuality = i+2;
                    break;
                }
            }
            gunQuality = gunQuality == 1 ? 2 : gunQuality;
            log += "枪械品质:" + gunQuality;
            Debug.Log(log);

            log = "随机数:";
            // A roll of 3 or less out of 0 to 100, about 3 percent, raises the quality by one, so
            // quality 5 is possible.
            ratio = Random.Range(0f, 100f);
            log += ratio + " ";
            if (ratio <= 3)
            {
                log += "拼装暴击";
                gunQuality = gunQuality + 1;
            }
            else
            {
                log += "拼装未暴击";
            }
            Debug.Log(log);
            log = "随机数:";
            ratio = Random.Range(0f, 100f);
            log += ratio + " ";
            //合成碎片
            if (gunQuality >= 4 && ratio <= 50)
            {
                weaponPieceCount = gunQuality == 4 ? 1 : 3;
                log += "合成碎片" + weaponPieceCount + "个";
                Debug.Log(log);

                UIManager.playerInfo.weaponpiece += weaponPieceCount;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                isWeaponPiece = true;
                composeSuccessedDyGun = null;
            }
            else
            {
                //合成枪
                log += "合成整枪";
                Debug.Log(log);

                //成功几率随机取一把枪
                List<StGun> sameQualityGunList = LocalDataService.GetStGunsByQuality(gunQuality);
                // A gun of the rolled quality is drawn uniformly. The int Random.Range excludes
                // Count, so the index runs from 0 to Count-1, and the quality must have at least
                // one gun.
                int gunIndex = Random.Range(0, sameQualityGunList.Count);
                DyGun dyGun = new DyGun();
                dyGun.stgun_id = sameQualityGunList[gunIndex].id;
                dyGun.level = 1;
                dyGun.exp = 0;
                // Base stats come from the first comma-separated value of each static field,
                // parsed with the invariant culture so a '.' decimal point is read the same under
                // any device locale; attackspeed and range are copied as they are.
                dyGun.attackdamage = float.Parse(sameQualityGunList[gunIndex].attackdamage.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.hitrating = float.Parse(sameQualityGunList[gunIndex].hitrating.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.criticalstrike = float.Parse(sameQualityGunList[gunIndex].criticalstrike.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.criticalstrikedamage = float.Parse(sameQualityGunList[gunIndex].criticalstrikedamage.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.lethality = float.Parse(sameQualityGunList[gunIndex].lethality.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.attackspeed = sameQualityGunList[gunIndex].attackspeed;
                dyGun.bulletcount = int.Parse(sameQualityGunList[gunIndex].bulletcount.Split(',')[0]);
                dyGun.reloadtime = float.Parse(sameQualityGunList[gunIndex].reloadtime.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.stability = float.Parse(sameQualityGunList[gunIndex].stability.Split(',')[0], CultureInfo.InvariantCulture);
                dyGun.range = sameQualityGunList[gunIndex].range;

                //合成材料对枪械属性的修正
                int changeCount = 0;
                log = "随机数:";
                // Same cumulative pick over the weight row for this success count. The row sums to
                // 100, so any roll from 0 to 100 lands in a column, and changeCount becomes that
                // column's entry in composePropertyChangeCountList.
                ratio = Random.Range(0f, 100f);
                log += ratio + " ";
                tempRatio = 0;
                for (int i = 0; i < composePropertyChangeRatioList[composeSuccessedStMaterialList.Count-3].Count; i++)
                {
                    tempRatio += composePropertyChangeRatioList[composeSuccessedStMaterialList.Count - 3][i];
                    if (ratio <= tempRatio)
                    {
                        changeCount = composePropertyChangeCountList[i];
                        break;
                    }
                }
                List<float> changeRangeList = new List<float>();
                propertyChangeList.Clear();
                //属性增强
                if (changeCount>0)
                {
                    // Groups the stats of the successful parts by quality, two stat names per
                    // part, with prefixList holding the qualities in ascending order.
                    List<int> prefixList = new List<int>();
                    Dictionary<int, List<string>> tempPrefixDic = new Dictionary<int, List<string>>();
                    for (int i = 0; i < composeSuccessedStMaterialList.Count; i++)
                    {
                        if (!tempPrefixDic.ContainsKey(composeSuccessedStMaterialList[i].quality))
                        {
                            prefixList.Add(composeSuccessedStMaterialList[i].quality);
                            tempPrefixDic[composeSuccessedStMaterialList[i].quality] = new List<string>();
                        }

                        tempPrefixDic[composeSuccessedStMaterialList[i].quality].Add(composePropertyChangeList[(composeSuccessedStMaterialList[i].part - 1) * 2]);
                        tempPrefixDic[composeSuccessedStMaterialList[i].quality].Add(composePropertyChangeList[(composeSuccessedStMaterialList[i].part - 1) * 2+1]);
                    }

                    // One or two enhancements come from the lowest-quality group only, and the
                    // first pick is removed so the second one differs. That group has at least one
                    // part, and so two stats, which is enough for two picks.
                    if (changeCount <= 2)
                    {
                        propertyChangeList.Add(tempPrefixDic[prefixList[0]][Random.Range(0, tempPrefixDic[prefixList[0]].Count)]);
                        changeRangeList.Add(Random.Range(composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                        if (changeCount == 2)
                        {
                            tempPrefixDic[prefixList[0]].Remove(propertyChangeList[0]);
                            propertyChangeList.Add(tempPrefixDic[prefixList[0]][Random.Range(0, tempPrefixDic[prefixList[0]].Count)]);
                            changeRangeList.Add(Random.Range(composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                        }
                    }
                    else
                    {
                        // Three or four enhancements: two picks come from the lowest group, then
                        // the rest come from it if stats remain (it had two or more parts), else
                        // from the next quality group. That next group exists whenever the else
                        // branch runs, because a lowest group of one part leaves at least two
                        // successes of other qualities.
                        propertyChangeList.Add(tempPrefixDic[prefixList[0]][Random.Range(0, tempPrefixDic[prefixList[0]].Count)]);
                        changeRangeList.Add(Random.Range(composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                        tempPrefixDic[prefixList[0]].Remove(propertyChangeList[0]);
                        propertyChangeList.Add(tempPrefixDic[prefixList[0]][Random.Range(0, tempPrefixDic[prefixList[0]].Count)]);
                        changeRangeList.Add(Random.Range(composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                        tempPrefixDic[prefixList[0]].Remove(propertyChangeList[1]);
                        
                        if (tempPrefixDic[prefixList[0]].Count > 0)
                        {
                            propertyChangeList.Add(tempPrefixDic[prefixList[0]][Random.Range(0, tempPrefixDic[prefixList[0]].Count)]);
                            changeRangeList.Add(Random.Range(composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                            if (changeCount == 4)
                            {
                                tempPrefixDic[prefixList[0]].Remove(propertyChangeList[2]);
                                propertyChangeList.Add(tempPrefixDic[prefixList[0]][Random.Range(0, tempPrefixDic[prefixList[0]].Count)]);
                                changeRangeList.Add(Random.Range(composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                            }
                        }
                        else
                        {
                            propertyChangeList.Add(tempPrefixDic[prefixList[1]][Random.Range(0, tempPrefixDic[prefixList[1]].Count)]);
                            changeRangeList.Add(Random.Range(composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                            if (changeCount == 4)
                            {
                                tempPrefixDic[prefixList[1]].Remove(propertyChangeList[2]);
                                propertyChangeList.Add(tempPrefixDic[prefixList[1]][Random.Range(0, tempPrefixDic[prefixList[1]].Count)]);
                                changeRangeList.Add(Random.Range(composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyEnhancedRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                            }
                        }
                    }
                }
                //属性削弱
                else if (changeCount<0)
                {
                    // Weakening draws from the stats of the failed parts. Negative counts have
                    // weight only with 3 or 4 successes, so there are 2 or 1 failed parts, giving
                    // a pool of 4 or 2 stats.
                    List<string> allPropertyChangeList = new List<string>();
                    for (int i = 0; i < composeFailedStMaterialList.Count; i++)
                    {
                        allPropertyChangeList.Add(composePropertyChangeList[(composeFailedStMaterialList[i].part - 1) * 2]);
                        allPropertyChangeList.Add(composePropertyChangeList[(composeFailedStMaterialList[i].part - 1) * 2+1]);
                    }

                    // Stats of the parts that did not fail, used when three or four weakenings
                    // exceed the failed pool, which happens with one failed part and its two
                    // stats.
                    List<string> unUsePropertyChangeList = new List<string>
                    {
                        "attackdamage","hitrating","criticalstrike","criticalstrikedamage","lethality","attackspeed","bulletcount","reloadtime","stability","range"
                    };

                    for (int i = 0; i < composeFailedStMaterialList.Count; i++)
                    {
                        unUsePropertyChangeList.Remove(composePropertyChangeList[(composeFailedStMaterialList[i].part - 1) * 2]);
                        unUsePropertyChangeList.Remove(composePropertyChangeList[(composeFailedStMaterialList[i].part - 1) * 2 + 1]);
                    }

                    int curCount = 0-changeCount;
                    if (curCount <= 2)
                    {
                        propertyChangeList.Add(allPropertyChangeList[Random.Range(0, allPropertyChangeList.Count)]);
                        // Weakening values are negated, so they lower the stat when applied.
                        changeRangeList.Add(-Random.Range(composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                        if (curCount == 2)
                        {
                            allPropertyChangeList.Remove(propertyChangeList[0]);
                            propertyChangeList.Add(allPropertyChangeList[Random.Range(0, allPropertyChangeList.Count)]);
                            changeRangeList.Add(-Random.Range(composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                        }
                    }
                    else
                    {
                        propertyChangeList.Add(allPropertyChangeList[Random.Range(0, allPropertyChangeList.Count)]);
                        changeRangeList.Add(-Random.Range(composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                        allPropertyChangeList.Remove(propertyChangeList[0]);
                        propertyChangeList.Add(allPropertyChangeList[Random.Range(0, allPropertyChangeList.Count)]);
                        changeRangeList.Add(-Random.Range(composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                        allPropertyChangeList.Remove(propertyChangeList[1]);

                        if (allPropertyChangeList.Count > 0)
                        {
                            propertyChangeList.Add(allPropertyChangeList[Random.Range(0, allPropertyChangeList.Count)]);
                            changeRangeList.Add(-Random.Range(composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                            if (curCount == 4 )
                            {
                                allPropertyChangeList.Remove(propertyChangeList[2]);
                                propertyChangeList.Add(allPropertyChangeList[Random.Range(0, allPropertyChangeList.Count)]);
                                changeRangeList.Add(-Random.Range(composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                            }
                        }
                        else
                        {
                            propertyChangeList.Add(unUsePropertyChangeList[Random.Range(0, unUsePropertyChangeList.Count)]);
                            changeRangeList.Add(-Random.Range(composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                            if (curCount == 4)
                            {
                                unUsePropertyChangeList.Remove(propertyChangeList[2]);
                                propertyChangeList.Add(unUsePropertyChangeList[Random.Range(0, unUsePropertyChangeList.Count)]);
                                changeRangeList.Add(-Random.Range(composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][0], composePropertyAttenuateRangeList[composeSuccessedStMaterialList.Count - 3][1]));
                            }
                        }
                    }
                }

                log += "枪械数值修正:" + (changeCount > 0 ? changeCount + "条属性增强" : (changeCount == 0 ? ("0条属性修正") : ((-changeCount)+"条属性削弱")))+ "\n具体修正数值:";
                // Tracks the stat with the largest change: the biggest positive value when
                // enhancing, and the most negative value when weakening. Starting at 0 works
                // because enhancement values are at least 5 and the weakening values in the rows
                // that are reached are at most -5.
                float maxRange = 0;
                string maxPropertyChange=string.Empty;
                string gunPrefix = string.Empty;
                for (int i = 0; i < propertyChangeList.Count; i++)
                {
                    log += propertyChangeList[i] + " " + changeRangeList[i] + "% ";
                    if (changeCount > 0 && changeRangeList[i] > maxRange)
                    {
                        maxRange = changeRangeList[i];
                        maxPropertyChange = propertyChangeList[i];
                    }
                    else if(changeCount < 0 && changeRangeList[i] < maxRange)
                    {
                        maxRange = changeRangeList[i];
                        maxPropertyChange = propertyChangeList[i];
                    }

                    switch (propertyChangeList[i])
                    {
                        case "attackdamage":
                            // Each change scales the stat by (1 + percent/100) and truncates the
                            // result to an integer. Example: attackdamage 120 with +12.5 becomes
                            // 135; a value of 37 with -20 becomes 29.6 and is stored as 29.
                            dyGun.attackdamage = (int)(dyGun.attackdamage * (1f + changeRangeList[i] / 100));
                            break;
                        case "hitrating":
                            dyGun.hitrating = (int)(dyGun.hitrating * (1f + changeRangeList[i] / 100));
                            break;
                        case "criticalstrike":
                            dyGun.criticalstrike = (int)(dyGun.criticalstrike * (1f + changeRangeList[i] / 100));
                            break;
                        case "criticalstrikedamage":
                            dyGun.criticalstrikedamage = (int)(dyGun.criticalstrikedamage * (1f + changeRangeList[i] / 100));
                            break;
                        case "lethality":
                            dyGun.lethality = (int)(dyGun.lethality * (1f + changeRangeList[i] / 100));
                            break;
                        case "attackspeed":
                            dyGun.attackspeed = (int)(dyGun.attackspeed * (1f + changeRangeList[i] / 100));
                            break;
                        case "bulletcount":
                            dyGun.bulletcount = (int)(dyGun.bulletcount * (1f + changeRangeList[i] / 100));
                            break;
                        case "reloadtime":
                            dyGun.reloadtime = (int)(dyGun.reloadtime * (1f + changeRangeList[i] / 100));
                            break;
                        case "stability":
                            dyGun.stability = (int)(dyGun.stability * (1f + changeRangeList[i] / 100));
                            break;
                        case "range":
                            dyGun.range = (int)(dyGun.range * (1f + changeRangeList[i] / 100));
                            break;
                    }
                }
                //确定名字前缀
                if (changeCount != 0)
                {
                    int propertyIndex = composePropertyChangeList.FindIndex(x => x.Equals(maxPropertyChange));
                    if (changeCount > 0)
                    {
                        gunPrefix = gunPrefixList[propertyIndex][0];
                    }
                    else if (changeCount < 0)
                    {
                        gunPrefix = gunPrefixList[propertyIndex][1];
                    }
                }
                Debug.Log(log);
                Debug.Log("最终成品枪:"+ sameQualityGunList[gunIndex].qualityType+"-"+ sameQualityGunList[gunIndex].gunType + "-" + gunPrefix+ sameQualityGunList[gunIndex].name_cn);
                dyGun.name = gunPrefix + sameQualityGunList[gunIndex].name_cn;
                //新建dygun并插入数据库
                LocalDataService.InsertDyGun(dyGun);
                UpdateWeaponUIEvent?.Invoke(sameQualityGunList[gunIndex], LocalDataService.GetLastDyGun());
                UpdateStoreUIWeaponListEvent?.Invoke(sameQualityGunList[gunIndex], dyGun);
                // Assembling a gun also grants 300 bullets: the record found by the static gun id
                // gets 300 more, or a new record holding 300 is inserted when none exists.
                DyBullet dyBullet = LocalDataService.GetDyBulletById(sameQualityGunList[gunIndex].id);
                if (dyBullet == null)
                {
                    dyBullet = new DyBullet();
                    dyBullet.count = 300;
                    LocalDataService.InsertDyBullet(dyBullet);
                }
                else
                {
                    dyBullet.count += 300;
                    LocalDataService.UpdateDyBullet(dyBullet);
                }

                // Refreshes the bullet display on the panel kept under key 3 of uiPanelDic, which
                // must be present.
                UIManager.uiPanelDic[3].GetComponent<WeaponUIManager>().UpdateBullet();
                composeSuccessedStGun = sameQualityGunList[gunIndex];
                composeSuccessedDyGun = dyGun;
                isWeaponPiece = false;
            }
        }
        else
        {//合成失败
            // Clears the gun and the piece flag so the result popup does not show a result left
            // over from an earlier assembly.
            composeSuccessedDyGun = null;
            isWeaponPiece = false;
            Debug.Log("fail!");
        }
        
        // Started in every case, failure included, so the slot animations and the result popup
        // always run.
        StartCoroutine(ComposeAnimation());
    }

    /// <summary>
    /// Locks the panel through the static flag, swaps the ready view for the composing view, and
    /// animates the slots one after another. Each slot's part model animation runs alongside, while
    /// the loop waits for that slot's own animation with its success flag. After the fade and a
    /// one-second wait the result popup opens; its callback empties used-up slots, clears all
    /// slots, releases the lock and slides the panels back in.
    /// </summary>
    private IEnumerator ComposeAnimation()
    {
        isComposeAnimationPlaying = true;
        this["composeready"].target.gameObject.SetActive(false);
        this["composing"].target.gameObject.SetActive(true);
        this["3dcomposing"].target.gameObject.SetActive(true);
        for (int i = 0; i < materialInfoList.Count; i++)
        {
            StartCoroutine(WeaponPartModelAnimation(i));
            // composeResult is keyed by each slot's material, so this lookup relies on the slots
            // still holding the materials that Compose rolled.
            yield return StartCoroutine(materialInfoList[i].ComposeAnimation(composeResult[materialInfoList[i].stMaterial]));
        }

        composeTA.ResetToBeginning();
        composeTA.PlayForward();

        yield return new WaitForSeconds(1f);

        this["3dcomposing"].target.gameObject.SetActive(false);
        ComposeResultPopup.OpenComposeResultPopup(composeSuccessedStGun, composeSuccessedDyGun, isWeaponPiece, weaponPieceCount, () => 
        {
            for (int i = 0; i < materialInfoList.Count; i++)
            {
                // Slots whose material ran out are removed before all slots are cleared.
                if (materialInfoList[i].dyMaterial.num == 0)
                {
                    materialInfoList[i].Remove(true);
                }
                materialInfoList[i].Clear();
            }

            isComposeAnimationPlaying = false;
            this["composeready"].target.gameObject.SetActive(true);
            this["composing"].target.gameObject.SetActive(false);
            leftPanelTP.PlayForward();
            rightPanelTP.PlayForward();

            UIManager.currentCommonPanel.UpdateMoney();
        });
    }

    /// <summary>
    /// Shows the 3D part and base models for the given slot index for one second; _Power is set to
    /// -1 on the part's renderer material first.
    /// </summary>
    private IEnumerator WeaponPartModelAnimation(int index)
    {
        Material material = this["3dgunpart"].target.transform.GetChild(index).GetComponent<MeshRenderer>().material;
        material.SetFloat("_Power", -1);
        this["3dgunpart"].target.transform.GetChild(index).gameObject.SetActive(true);
        this["3dgunbase"].target.transform.GetChild(index).gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        this["3dgunpart"].target.transform.GetChild(index).gameObject.SetActive(false);
        this["3dgunbase"].target.transform.GetChild(index).gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the static event handlers added in InitUI, since the static events would otherwise
    /// keep calling this panel after it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        MapUIManager.UpdateMaterialEvent -= UpdateMaterialUI;
        SignUpUIManager.UpdateMaterialEvent -= UpdateMaterialUI;
    }
}
