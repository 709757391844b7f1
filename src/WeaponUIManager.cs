/*
 * Drives the weapon panel. It loads the player's owned guns from LocalDataService, sorts them into
 * six category lists by stGun.gun, builds a WeaponItem for each, and marks the guns whose ids
 * match dyRole's primary and assistant slots as slots 0 and 1. From there the player can swap an
 * equipped gun, spend coins and exp cards to level the gun shown in the upgrade panel, and buy
 * ammo. equipedWeaponList, equipedGunId, dyRole and dyBulletList are shared by every handler, so
 * ShowWeaponList must fill them before ShowEquipedWeaponDetail reads them. Handlers are added to
 * static events in InitUI and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シー\ue1bdン跳ー\ue113\ue339\ue336：\ue22b\udafb\udcca界\ue045/\ue045\ue283\ue1a6
/// </summary>
public class WeaponUIManager : GameCtrlBase
{
    /// <summary>
    /// 武器\ue172データクラ\ue113ト
    /// </summary>
    private List<List<WeaponItem>> weaponItemList = new()
    {
        new List<WeaponItem>(),
        new List<WeaponItem>(),
        new List<WeaponItem>(),
        new List<WeaponItem>(),
        new List<WeaponItem>(),
        new List<WeaponItem>()
    };

    /// <summary>
    /// 進花中の武器
    /// </summary>
    public List<WeaponItem> equipedWeaponList = new() { null, null };

    /// <summary>
    /// 進花中の武器のモチ\ue0e9
    /// </summary>
    public List<GameObject> equipedWeaponModelList = new() { null, null };

    /// <summary>
    /// 選択された\ue0a2込中の武器
    /// </summary>
    public WeaponItem selectedWeapon;

    /// <summary>
    /// 武器ツ\ue2f6チレス[類型、武器番号]
    /// </summary>
    private List<List<StGun>> stGunList = new()
    {
        new List<StGun>(),
        new List<StGun>(),
        new List<StGun>(),
        new List<StGun>(),
        new List<StGun>(),
        new List<StGun>()
    };

    /// <summary>
    /// 武器ツ\ue2f6チレス[類型、武器ツ\ue2f6ID]
    /// </summary>
    private List<List<DyGun>> dyGunList = new()
    {
        new List<DyGun>(),
        new List<DyGun>(),
        new List<DyGun>(),
        new List<DyGun>(),
        new List<DyGun>(),
        new List<DyGun>()
    };

    /// <summary>
    /// 弾薬リスト
    /// </summary>
    private List<DyBullet> dyBulletList = new();

    /// <summary>
    /// プレイヤデータ
    /// </summary>
    private DyRole dyRole;

    /// <summary>
    /// 装備している武器のID
    /// </summary>
    private List<int> equipedGunId = new() { 0, 0 };

    /// <summary>
    /// 武器リスト是\ue93d開いささてる
    /// </summary>
    private bool weaponListIsOpen;

    /// <summary>
    /// アップグレード\ue119お
    /// </summary>
    public TweenPosition weaponListTP;
    /// <summary>
    /// Tween for the upgrade sub-panel. ShowWeaponUI parks it 1000 units to the right, and
    /// ShowUpgradeUI replays it from the start.
    /// </summary>
    public TweenPosition upgradeSubPanelTP;

    /// <summary>
    /// アップグレードする武器
    /// </summary>
    public WeaponItem curUpgradeWeapon;

    /// <summary>
    /// 経験値カード
    /// </summary>
    public ExpCardItem selectedExpCard;

    /// <summary>
    /// 是\ue93d升級中
    /// </summary>
    private bool canUpgrade = true;

    /// <summary>
    /// 是\ue93d按下升級\ue0ee鈕
    /// </summary>
    private bool upgradePress;

    /// <summary>
    /// 升級\ue0ee鈕開始\ue23c\udbc9時\ue3a6
    /// </summary>
    private float upgradeStartTime;

    /// <summary>
    /// 升級\ue0ee鈕冷卻時\ue3a6
    /// </summary>
    private float upgradeCdTime = 0.1f;

    /// <summary>
    /// 武器弾薬購入するボタ\ue113
    /// </summary>
    public GameObject[] weaponBulletBtn;

    #region イベント
    /// <summary>
    /// 武器交換イベ\ue1be\udc7aト
    /// </summary>
    public static event UpdateDyRoleDelegate UpdateDyRoleEvent;
    /// <summary>
    /// Handlers get the same DyRole instance that EquipWeapon has just changed and saved, so they
    /// see both slot ids.
    /// </summary>
    public delegate void UpdateDyRoleDelegate(DyRole dyRole);

    /// <summary>
    /// 武器交換イベ\ue1be\udc7aト
    /// </summary>
    public static event UpdateEquipedWeaponDelegate UpdateEquipedWeaponEvent;
    /// <summary>
    /// Raised by EquipWeapon only when slot 1, the primary gun, is replaced, with the updated
    /// DyRole.
    /// </summary>
    public delegate void UpdateEquipedWeaponDelegate(DyRole dyRole);
    #endregion イベント
    #region 初期化
    /// <summary>
    /// パネルを開\ue0bb
    /// </summary>
    public static GameCtrlBase OpenWeaponPanel()
    {
        // Instantiates the panel prefab under the UI root and then runs Init on its
        // WeaponUIManager. The prefab must therefore carry that component, or GetComponent returns
        // null and Init fails.
        GameObject panelObj = NGUITools.AddChild(UIManager.uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/WeaponPanel"));
        panelObj.name = "WeaponPanel";
        WeaponUIManager panel = panelObj.GetComponent<WeaponUIManager>();
        panel.Init();
        return panel;
    }

    /// <summary>
    /// \ue090期化\ue112\udcb6理
    /// </summary>
    protected override void Init()
    {
        // InitUI runs before base.Init, so the lists and slot labels are filled before the base
        // class does its own setup.
        InitUI();
        base.Init();
    }

    /// <summary>
    /// 各UI\ue119ス\ue090期化\ue112\udcb6理
    /// </summary>
    private void InitUI()
    {
        // Order matters here: ShowWeaponList fills equipedWeaponList and dyBulletList, and
        // ShowEquipedWeaponDetail reads both of them.
        ShowWeaponList();
        ShowEquipedWeaponDetail();
        //更\ue3bd武器ＵＩイベ\ue1be\udc7aト登録
        MainMenuUIManager.UpdateWeaponUIEvent += UpdateWeaponUI;
        MainMenuUIManager.UpdateWeaponBulletEvent += UpdateBullet;
        ComposeUIManager.UpdateWeaponUIEvent += UpdateWeaponUI;
        SignUpUIManager.UpdateWeaponUIEvent += UpdateWeaponUI;
        SignUpUIManager.UpdateWeaponBulletEvent += UpdateBullet;
        ShopUIManager.UpdateWeaponUIEvent += UpdateWeaponUI;
        ShopUIManager.UpdateWeaponBulletEvent += UpdateBullet;
        //武器変更イベ\ue1be\udc7aト登録
        EquipmentUIManager.UpdateDyRoleEvent += OnUpdateDyRole;
        //パネルを閉\ue0bb時
        onClose = () =>
        {
            // The "3dui" object is hidden while the panel is closed and shown again on reopen, so
            // the gun models only show with the panel.
            this["3dui"].target.gameObject.SetActive(false);
        };
        //パネルを開\ue0bb時
        onReopen = () =>
        {
            this["3dui"].target.gameObject.SetActive(true);
        };
    }

    /// <summary>
    /// プレイヤデータを更新
    /// </summary>
    private void OnUpdateDyRole(DyRole dyRole)
    {
        // Keeps the DyRole passed by EquipmentUIManager, so the next EquipWeapon writes slot ids
        // into and saves that object.
        this.dyRole = dyRole;
    }

    /// <summary>
    /// 武器リス\ue0b4を表示
    /// </summary>
    private void ShowWeaponList()
    {
        ShowWeaponUI();
        //\ue12b\ue43c\ue11fプレ\ue068\ue13d\udc69\ue0b3\ue1a6報を\ue335\udbaa得
        dyRole = LocalDataService.GetDyRoleByStId(1);
        //\ue335\udbaa得\ue23f有武器ー\ue125
        DyGun[] dyGuns = LocalDataService.GetAllDyGuns();
        // Each owned DyGun is paired with its StGun. Its category stGun.gun (1 to 6) selects which
        // of the six parallel lists and which "weaponGrid" + category grid receive it. For
        // example, gun 3 goes to index 2 and "weaponGrid3".
        for (int i = 0; i < dyGuns.Length; i++)
        {
            //静\ue3ba武器ѢㅤーѢㅤ索\ue3bd
            StGun stGun = LocalDataService.GetStGunById(dyGuns[i].stgun_id);
            // stGunList, dyGunList and weaponItemList get one entry per gun in the same order, so
            // the same index refers to the same gun in each category.
            stGunList[stGun.gun - 1].Add(stGun);
            dyGunList[stGun.gun - 1].Add(dyGuns[i]);
            //Ｕ\ue0e8項目を創\ue260
            WeaponItem item = WeaponItem.ShowWeapon(this["weaponGrid" + stGun.gun].target.gameObject, this, stGun, dyGuns[i], SelectWeapon);
            //装備した武器の特定
            if (item.dyGun.id == dyRole.primarygun_id)
            {
                // The two checks are independent. A gun whose id matched both role ids would fill
                // both slots, and a slot whose id matches no owned gun stays null.
                equipedWeaponList[0] = item;
                equipedGunId[0] = item.dyGun.id;
                //装備した武器の装\ue14e
                equipedWeaponModelList[0] = NGUITools.AddChild(this["weapon1"].target.gameObject, Resources.Load<GameObject>("UIPrefabs/Weapon/Weapon" + item.dyGun.stgun_id));
                // The upgrade button and the item's "bag1" marker are only shown for a slot that
                // actually holds a gun.
                this["weapon1upgradebtn"].target.gameObject.SetActive(true);
                item["bag1"].target.gameObject.SetActive(true);
            }
            if (item.dyGun.id == dyRole.assistantgun_id)
            {
                equipedWeaponList[1] = item;
                equipedGunId[1] = item.dyGun.id;
                //装備した武器の装\ue14e
                equipedWeaponModelList[1] = NGUITools.AddChild(this["weapon2"].target.gameObject, Resources.Load<GameObject>("UIPrefabs/Weapon/Weapon" + item.dyGun.stgun_id));
                this["weapon2upgradebtn"].target.gameObject.SetActive(true);
                item["bag2"].target.gameObject.SetActive(true);
            }
            // The item is stored whether or not it is equipped, so every owned gun stays listed in
            // its category.
            weaponItemList[stGun.gun - 1].Add(item);
        }
        //\ue335\udbaa得\ue23f有弾薬
        dyBulletList = LocalDataService.GetAllDyBullets();
    }

    /// <summary>
    /// 進花中の武器を表示
    /// </summary>
    private void ShowEquipedWeaponDetail()
    {
        // Slots are read 1-based, because the UI element names are "weapon1…" and "weapon2…",
        // while the list itself is 0-based.
        for (int i = 1; i <= equipedWeaponList.Count; i++)
        {
            //手持\ue3aa武器
            if (equipedWeaponList[i - 1]) {
                this["weapon" + i + "atk"].Set(equipedWeaponList[i - 1].dyGun.attackdamage);
                this["weapon" + i + "hit"].Set(equipedWeaponList[i - 1].dyGun.hitrating);
                this["weapon" + i + "cri"].Set(equipedWeaponList[i - 1].dyGun.criticalstrike);
                this["weapon" + i + "leth"].Set(equipedWeaponList[i - 1].dyGun.lethality);
                this["weapon" + i + "atkspeed"].Set(equipedWeaponList[i - 1].dyGun.attackspeed);
                this["weapon" + i + "bullet"].Set(equipedWeaponList[i - 1].dyGun.bulletcount);
                this["weapon" + i + "reload"].Set(equipedWeaponList[i - 1].dyGun.reloadtime);
                this["weapon" + i + "stability"].Set(equipedWeaponList[i - 1].dyGun.stability);
                this["weapon" + i + "level"].Set(equipedWeaponList[i - 1].dyGun.level + "级");
                this["weapon" + i + "icon"].Set("weapon" + equipedWeaponList[i - 1].stGun.id);
                this["weapon" + i + "name"].Set(equipedWeaponList[i - 1].dyGun.name);
                this["weapon" + i + "type"].Set(equipedWeaponList[i - 1].stGun.gunType);
                this["weapon" + i + "quality"].Set(equipedWeaponList[i - 1].stGun.qualityType);
                // Quality is 1-based, so quality 3 reads LabelQualityColorList[2].
                this["weapon" + i + "qualitycolor"].Set(UIManager.LabelQualityColorList[equipedWeaponList[i - 1].stGun.quality - 1]);
                // Puts the quality tag just right of the centred name label. A name 120 wide gives
                // a position of (65, -9).
                this["weapon" + i + "qualitypos"].Set(new Vector3(this["weapon" + i + "name"].target.GetComponent<UILabel>().width / 2 + 5, -9));
                this["weapon" + i + "btnlabel"].Set("替换");
                this["weapon" + i + "bulletname"].Set(equipedWeaponList[i - 1].stGun.name_cn + "子弹");
                // Guns of category 1 show unlimited stock and have their ammo button hidden. Other
                // guns read dyBulletList at stGun.id - 1, which needs the bullet list to hold one
                // entry per gun id, in id order.
                this["weapon" + i + "bulletcount"].Set(equipedWeaponList[i - 1].stGun.gun == 1 ? "库存:无限" : "库存:" + dyBulletList[equipedWeaponList[i - 1].stGun.id - 1].count);
                weaponBulletBtn[i - 1].SetActive(equipedWeaponList[i - 1].stGun.gun != 1);
                this["weapon" + i + "bulleticon"].Set("weapon" + equipedWeaponList[i - 1].stGun.id + "Bullet");
                // Ammo price by quality: 2 costs 100, 3 costs 500, 4 costs 1000, and any other
                // value, including 1, costs 2000. BuyBullet charges with the same chain.
                this["weapon" + i + "bulletprice"].Set(equipedWeaponList[i - 1].stGun.quality == 2 ? 100 : equipedWeaponList[i - 1].stGun.quality == 3 ? 500 : equipedWeaponList[i - 1].stGun.quality == 4 ? 1000 : 2000);
            }
            else
                this["weapon" + i + "btnlabel"].Set("装备");
        }
    }

    /// <summary>
    /// 選択された武器を表示
    /// </summary>
    private void ShowSelectedWeaponDeltaDetail()
    {
        // With nothing selected, every slot's comparison labels are cleared.
        if (!selectedWeapon)
        {
            for (int i = 1; i <= equipedWeaponList.Count; i++)
            {
                this["weapon" + i + "atkdelta"].Set(string.Empty);
                this["weapon" + i + "hitdelta"].Set(string.Empty);
                this["weapon" + i + "cridelta"].Set(string.Empty);
                this["weapon" + i + "lethdelta"].Set(string.Empty);
                this["weapon" + i + "atkspeeddelta"].Set(string.Empty);
                this["weapon" + i + "bulletdelta"].Set(string.Empty);
                this["weapon" + i + "reloaddelta"].Set(string.Empty);
                this["weapon" + i + "stabilitydelta"].Set(string.Empty);
            }
        }
        else
        {
            for (int i = 1; i <= equipedWeaponList.Count; i++)
            {
                // Reference comparison: a slot that already holds the selected gun shows no
                // deltas.
                if (equipedWeaponList[i - 1] == selectedWeapon)
                {
                    this["weapon" + i + "atkdelta"].Set(string.Empty);
                    this["weapon" + i + "hitdelta"].Set(string.Empty);
                    this["weapon" + i + "cridelta"].Set(string.Empty);
                    this["weapon" + i + "lethdelta"].Set(string.Empty);
                    this["weapon" + i + "atkspeeddelta"].Set(string.Empty);
                    this["weapon" + i + "bulletdelta"].Set(string.Empty);
                    this["weapon" + i + "reloaddelta"].Set(string.Empty);
                    this["weapon" + i + "stabilitydelta"].Set(string.Empty);
                }
                else
                {
                    // An empty slot has nothing to compare with and keeps its old labels.
                    if (!equipedWeaponList[i - 1])
                        continue;
                    // The delta is the selected gun's stat minus the equipped one's. Equal values
                    // give an empty label, a gain gets "(+" and the first colour, and a loss gets
                    // the second colour. Selected 120 against equipped 100 shows "(+20)". The
                    // reverse shows "(-20)", because the minus sign comes from the number itself.
                    float delta = selectedWeapon.dyGun.attackdamage - equipedWeaponList[i - 1].dyGun.attackdamage;
                    this["weapon" + i + "atkdelta"].Set(delta == 0 ? string.Empty : delta > 0 ? "[70FF4DFF](+" + delta + ")[-]" : "[FF4D4EFF](" + delta + ")[-]");
                    delta = selectedWeapon.dyGun.hitrating - equipedWeaponList[i - 1].dyGun.hitrating;
                    this["weapon" + i + "hitdelta"].Set(delta == 0 ? string.Empty : delta > 0 ? "[70FF4DFF](+" + delta + ")[-]" : "[FF4D4EFF](" + delta + ")[-]");
                    delta = selectedWeapon.dyGun.criticalstrike - equipedWeaponList[i - 1].dyGun.criticalstrike;
                    this["weapon" + i + "cridelta"].Set(delta == 0 ? string.Empty : delta > 0 ? "[70FF4DFF](+" + delta + ")[-]" : "[FF4D4EFF](" + delta + ")[-]");
                    delta = selectedWeapon.dyGun.lethality - equipedWeaponList[i - 1].dyGun.lethality;
                    this["weapon" + i + "lethdelta"].Set(delta == 0 ? string.Empty : delta > 0 ? "[70FF4DFF](+" + delta + ")[-]" : "[FF4D4EFF](" + delta + ")[-]");
                    delta = selectedWeapon.dyGun.stability - equipedWeaponList[i - 1].dyGun.stability;
                    this["weapon" + i + "stabilitydelta"].Set(delta == 0 ? string.Empty : delta > 0 ? "[70FF4DFF](+" + delta + ")[-]" : "[FF4D4EFF](" + delta + ")[-]");
                    delta = selectedWeapon.dyGun.attackspeed - equipedWeaponList[i - 1].dyGun.attackspeed;
                    this["weapon" + i + "atkspeeddelta"].Set(delta == 0 ? string.Empty : delta > 0 ? "[70FF4DFF](+" + delta + ")[-]" : "[FF4D4EFF](" + delta + ")[-]");
                    delta = selectedWeapon.dyGun.bulletcount - equipedWeaponList[i - 1].dyGun.bulletcount;
                    this["weapon" + i + "bulletdelta"].Set(delta == 0 ? string.Empty : delta > 0 ? "[70FF4DFF](+" + delta + ")[-]" : "[FF4D4EFF](" + delta + ")[-]");
                    // Reload time uses the same sign rule as the other stats, so a longer reload
                    // is shown as a gain.
                    delta = selectedWeapon.dyGun.reloadtime - equipedWeaponList[i - 1].dyGun.reloadtime;
                    this["weapon" + i + "reloaddelta"].Set(delta == 0 ? string.Empty : delta > 0 ? "[70FF4DFF](+" + delta + ")[-]" : "[FF4D4EFF](" + delta + ")[-]");
                }
            }
        }
    }

    /// <summary>
    /// 進花中の武器情報を更\ue3bd
    /// </summary>
    private void UpdateEquipedWeaponDetail()
    {
        // Only the slot holding curUpgradeWeapon is refreshed. Its icon, name and ammo labels are
        // left alone, since an upgrade changes only stats and level.
        for (int i = 1; i <= equipedWeaponList.Count; i++)
        {
            // Reference equality: if the upgraded gun is not equipped in either slot, no slot
            // changes.
            if (equipedWeaponList[i - 1] == curUpgradeWeapon)
            {
                this["weapon" + i + "atk"].Set(curUpgradeWeapon.dyGun.attackdamage);
                this["weapon" + i + "hit"].Set(curUpgradeWeapon.dyGun.hitrating);
                this["weapon" + i + "cri"].Set(curUpgradeWeapon.dyGun.criticalstrike);
                this["weapon" + i + "leth"].Set(curUpgradeWeapon.dyGun.lethality);
                this["weapon" + i + "atkspeed"].Set(curUpgradeWeapon.dyGun.attackspeed);
                this["weapon" + i + "bullet"].Set(curUpgradeWeapon.dyGun.bulletcount);
                this["weapon" + i + "reload"].Set(curUpgradeWeapon.dyGun.reloadtime);
                this["weapon" + i + "stability"].Set(curUpgradeWeapon.dyGun.stability);
                this["weapon" + i + "level"].Set(curUpgradeWeapon.dyGun.level + "级");
            }
        }
    }

    /// <summary>
    /// 経験値カードリストを表示
    /// </summary>
    private void ShowExpCardList()
    {
        //倉\ue272項目キ\ue0ebア
        NGUITools.DestroyChildren(this["expgrid"].target.transform);
        //\ue335\udbaa得\ue23f有武器經驗值
        DyExpCard[] dyExpCards = LocalDataService.GetAllDyExpCards();
        // The grid's old children are destroyed first, so opening the upgrade panel again rebuilds
        // the card list instead of adding duplicates.
        for (int i = 0; i < dyExpCards.Length; i++)
        {
            //静\ue3ba経験値ѢㅤーѢㅤ索\ue3bd
            StExpCard stExpCard = LocalDataService.GetStExpCardById(dyExpCards[i].st_id);
            //経験値Ｕ\ue0e8項目を創\ue260
            ExpCardItem.ShowExpCardItem(this["expgrid"].target.gameObject, this, stExpCard, dyExpCards[i], SelectExpCard);
        }
        // Set(true) is called after the items are added, the same way UpdateWeaponUI does for a
        // weapon grid.
        this["expgrid"].Set(true);
    }
    #endregion 初期化

    #region イベント
    /// <summary>
    /// 武器ＵＩを\ue3bd新\ue37f理
    /// </summary>
    private void UpdateWeaponUI(StGun stGun, DyGun dyGun)
    {
        //静\ue3ba武器ѢㅤーѢㅤ索\ue3bd
        stGunList[stGun.gun - 1].Add(stGun);
        // A gun obtained on another panel is appended to its category lists and grid. Its equip
        // state is not checked, so it enters unequipped.
        dyGunList[stGun.gun - 1].Add(dyGun);
        //Ｕ\ue0e8項目を創\ue260
        weaponItemList[stGun.gun - 1].Add(WeaponItem.ShowWeapon(this["weaponGrid" + stGun.gun].target.gameObject, this, stGun, dyGun, SelectWeapon));
        this["weaponGrid" + stGun.gun].Set(true);
    }
    /// <summary>
    /// 武器を選択
    /// </summary>
    private void SelectWeapon()
    {
        // Callback given to each WeaponItem. It uses whatever selectedWeapon holds when called. It
        // hides the equip button of any slot that already holds that gun and refreshes the
        // comparison deltas.
        for (int i = 0; i < equipedWeaponList.Count; i++)
        {
            this["weapon" + (i + 1) + "btn"].target.gameObject.SetActive(equipedWeaponList[i] != selectedWeapon);
        }
        ShowSelectedWeaponDeltaDetail();
    }

    /// <summary>
    /// 武器交換
    /// </summary>
    public void EquipWeapon(string index)
    {
        // Nothing happens without a selected gun.
        if(!selectedWeapon)
            return;
        //\ue0be子目標Ѣㅤー進花Ѣㅤー置\ue2b5番目を特定
        int changeIndex = int.Parse(index);
        int notChangeIndex = changeIndex == 1 ? 2 : 1;
        // Stops the same gun from filling both slots. Picking the slot it already occupies is not
        // blocked here, but SelectWeapon hides that slot's button.
        if (equipedWeaponList[notChangeIndex - 1] == selectedWeapon)
        {
            MessageBoxCtrl.ShowUp("当前武器已装备!");
            return;
        }
        // The slot's labels are rewritten directly from the selected gun, in the same way
        // ShowEquipedWeaponDetail fills a slot at start-up.
        GameAudioManager.PlayBGM("ui_equip");
        //プレ\ue068\ue13d\udc69武器情報を創\ue260
        this["weapon" + changeIndex + "atk"].Set(selectedWeapon.dyGun.attackdamage);
        this["weapon" + changeIndex + "hit"].Set(selectedWeapon.dyGun.hitrating);
        this["weapon" + changeIndex + "cri"].Set(selectedWeapon.dyGun.criticalstrike);
        this["weapon" + changeIndex + "leth"].Set(selectedWeapon.dyGun.lethality);
        this["weapon" + changeIndex + "atkspeed"].Set(selectedWeapon.dyGun.attackspeed);
        this["weapon" + changeIndex + "bullet"].Set(selectedWeapon.dyGun.bulletcount);
        this["weapon" + changeIndex + "reload"].Set(selectedWeapon.dyGun.reloadtime);
        this["weapon" + changeIndex + "stability"].Set(selectedWeapon.dyGun.stability);
        this["weapon" + changeIndex + "level"].Set(selectedWeapon.dyGun.level + "级");
        this["weapon" + changeIndex + "icon"].Set("weapon" + selectedWeapon.stGun.id);
        this["weapon" + changeIndex + "name"].Set(selectedWeapon.dyGun.name);
        this["weapon" + changeIndex + "type"].Set(selectedWeapon.stGun.gunType);
        this["weapon" + changeIndex + "quality"].Set(selectedWeapon.stGun.qualityType);
        this["weapon" + changeIndex + "qualitycolor"].Set(UIManager.LabelQualityColorList[selectedWeapon.stGun.quality - 1]);
        this["weapon" + changeIndex + "qualitypos"].Set(new Vector3(this["weapon" + changeIndex + "name"].target.GetComponent<UILabel>().width / 2 + 5, -9));
        // The slot's equip button is hidden because it now holds the selected gun, and its upgrade
        // button becomes available.
        this["weapon" + changeIndex + "btn"].target.gameObject.SetActive(false);
        this["weapon" + changeIndex + "upgradebtn"].target.gameObject.SetActive(true);
        this["weapon" + changeIndex + "bulletname"].Set(selectedWeapon.stGun.name_cn + "子弹");
        this["weapon" + changeIndex + "bulletcount"].Set(selectedWeapon.stGun.gun == 1 ? "库存:无限" : "库存:" + dyBulletList[selectedWeapon.stGun.id - 1].count);
        weaponBulletBtn[changeIndex - 1].SetActive(selectedWeapon.stGun.gun != 1);
        this["weapon" + changeIndex + "bulleticon"].Set("weapon" + selectedWeapon.stGun.id + "Bullet");
        this["weapon" + changeIndex + "bulletprice"].Set(selectedWeapon.stGun.quality == 2 ? 100 : selectedWeapon.stGun.quality == 3 ? 500 : selectedWeapon.stGun.quality == 4 ? 1000 : 2000);
        //引\ue1c1\ue0be子を隠\ue1ac
        if (equipedWeaponList[changeIndex - 1])
        {
            equipedWeaponList[changeIndex - 1]["bag" + (changeIndex)].target.gameObject.SetActive(false);
        }
        //武器を装備する
        equipedWeaponList[changeIndex - 1] = selectedWeapon;
        equipedWeaponList[changeIndex - 1]["bag" + changeIndex].target.gameObject.SetActive(true);
        // equipedGunId mirrors the slot contents, so it is what is written back to the role.
        equipedGunId[changeIndex - 1] = selectedWeapon.dyGun.id;
        //古い武器モチ\ue0e9を削除
        if (equipedWeaponModelList[changeIndex - 1])
        {
            Destroy(equipedWeaponModelList[changeIndex - 1].gameObject);
        }
        //武器モチ\ue0e9を交換
        equipedWeaponModelList[changeIndex - 1] = NGUITools.AddChild(this["weapon" + changeIndex].target.gameObject, Resources.Load<GameObject>("UIPrefabs/Weapon/Weapon" + selectedWeapon.dyGun.stgun_id));

        //データベースン\ue26c\ue187用
        dyRole.primarygun_id = equipedGunId[0];
        dyRole.assistantgun_id = equipedGunId[1];
        //デ\ue3bdタベー\ue125を\ue3bd新
        LocalDataService.UpdateDyRole(dyRole);
        UpdateDyRoleEvent.Invoke(dyRole);
        if (changeIndex == 1)
        {
            // Only a change to slot 1 is reported as an equipped-weapon change. Swapping slot 2
            // only raises UpdateDyRoleEvent.
            UpdateEquipedWeaponEvent.Invoke(dyRole);
        }

    }

    /// <summary>
    /// 表示武器UI
    /// </summary>
    public void ShowWeaponUI()
    {
        // Marks the list as open and replays its tween. The upgrade panel is moved 1000 units to
        // the right, outside the view, instead of being deactivated.
        weaponListIsOpen = true;
        weaponListTP.ResetToBeginning();
        weaponListTP.PlayForward();
        upgradeSubPanelTP.transform.localPosition = Vector3Int.right * 1000;
    }

    /// <summary>
    /// 表示武器\ue0ee鈕
    /// </summary>
    public void ShowUpgradeUI(string index)
    {

        //開放武器リス\ue0b4タイ\ue351\udba8を管理
        if (weaponListIsOpen)
        {
            // When the weapon list is showing, it is moved away and the upgrade panel opens for
            // the requested slot in any case.
            weaponListIsOpen = false;
            weaponListTP.transform.localPosition = Vector3Int.right * 1000;
        }
        //同じ武器を開く場合はＵＩを開ささい
        else if (curUpgradeWeapon == equipedWeaponList[int.Parse(index) - 1])
        {
            return;
        }
        //アップグレードタイ\ue351\udba8を表示
        ShowExpCardList();
        upgradeSubPanelTP.ResetToBeginning();
        upgradeSubPanelTP.PlayForward();
        // The slot index is 1-based. An empty slot gives a null curUpgradeWeapon, and the labels
        // below then fail.
        curUpgradeWeapon = equipedWeaponList[int.Parse(index) - 1];
        this["weapon3icon"].Set("weapon" + curUpgradeWeapon.stGun.id);
        this["weapon3name"].Set(curUpgradeWeapon.dyGun.name);
        this["weapon3type"].Set(curUpgradeWeapon.stGun.gunType);
        this["weapon3level"].Set(curUpgradeWeapon.dyGun.level + "级");
        // The exp bar width is exp / required exp * 341. For example, exp 50 of 200 needed gives a
        // width of 85.25.
        this["weapon3exp"].Set(new Vector2(curUpgradeWeapon.dyGun.exp / (float)Tools.GetWeaponExpByLevelAndQuality(curUpgradeWeapon.dyGun.level, curUpgradeWeapon.stGun.quality) * 341, 0));
    }

    /// <summary>
    /// 経験値カードを選択
    /// </summary>
    private void SelectExpCard()
    {
        // Callback from an ExpCardItem. It shows the card's price and switches the upgrade button
        // to the selected colour and effect.
        this["upgradeprice"].Set(selectedExpCard.stExpCard.price);
        this["upgradeBtnbg"].Set(UIManager.tagSelectColor);
        this["upgradeBtnlabel"].Set(UIManager.tagSelectColor);
        this["upgradeEffect"].target.gameObject.SetActive(true);
    }

    /// <summary>
    /// アップグレード
    /// </summary>
    public void Upgrade()
    {
        // This is reached both from a click and on every frame while the button is held through
        // Update. Because of that, each call checks again for a card and for enough coins.
        if (selectedExpCard == null)
        {
            MessageBoxCtrl.ShowUp("请选择经验卡!");
            return;
        }
        if (UIManager.playerInfo.coin < selectedExpCard.stExpCard.price)
        {
            MessageBoxCtrl.ShowUp("金币不足!");
            return;
        }
        // The cooldown check comes after the messages, so a blocked call during the cooldown is
        // silent.
        if (!canUpgrade)
            return;
        //累「\ue0ee鈕リ\ue124
        upgradeStartTime = Time.time;
        canUpgrade = false;
        //累コイ\ue113
        UIManager.playerInfo.coin -= selectedExpCard.stExpCard.price;
        // The coin deduction is saved and the money display refreshed before the weapon changes.
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        UIManager.currentCommonPanel.UpdateMoney();
        //武器経験値は升級リ\ue124
        curUpgradeWeapon.dyGun.exp += selectedExpCard.stExpCard.exp;
        // Leftover exp rolls over across levels. With 150 exp and 100 needed at level 3, the gun
        // reaches level 4 with 50 exp, and it goes on levelling while the remainder still covers
        // the next level's requirement.
        if (curUpgradeWeapon.dyGun.exp >= Tools.GetWeaponExpByLevelAndQuality(curUpgradeWeapon.dyGun.level, curUpgradeWeapon.stGun.quality))
        {
            while (curUpgradeWeapon.dyGun.exp >= Tools.GetWeaponExpByLevelAndQuality(curUpgradeWeapon.dyGun.level, curUpgradeWeapon.stGun.quality))
            {
                curUpgradeWeapon.dyGun.exp -= Tools.GetWeaponExpByLevelAndQuality(curUpgradeWeapon.dyGun.level, curUpgradeWeapon.stGun.quality);
                curUpgradeWeapon.dyGun.level++;
                // Tools.WeaponLevelUp is called once per level gained, with the level already
                // raised.
                Tools.WeaponLevelUp(curUpgradeWeapon.stGun, curUpgradeWeapon.dyGun);
            }
            //データ\ue3bd新
            UpdateEquipedWeaponDetail();
            //アップグレード\ue120\udc5dを表示
            NGUITools.AddChild(gameObject, Resources.Load<GameObject>(PathTool.GetPathByResType(Resource_Type_Enum.E_UIEffect, "Effect_UpgradeSuccess")));
            NGUITools.AddChild(this["upgradeEffectParent"].target.gameObject, Resources.Load<GameObject>(PathTool.GetPathByResType(Resource_Type_Enum.E_UIEffect, "Effect_Button")));
        }
        //武器デ\ue3bdタベー\ue125を\ue3bd新
        LocalDataService.UpdateDyGun(curUpgradeWeapon.dyGun);
        //武器経験値情報を\ue3bd新
        this["weapon3level"].Set(curUpgradeWeapon.dyGun.level + "级");
        this["weapon3exp"].Set(new Vector2(curUpgradeWeapon.dyGun.exp / (float)Tools.GetWeaponExpByLevelAndQuality(curUpgradeWeapon.dyGun.level, curUpgradeWeapon.stGun.quality) * 341, 0));
        //使用した経験値カード
        selectedExpCard.OnUpgrade();
        this["expgrid"].Set(true);
        //経験値カードが使われている場合は、ボタ\ue113は押せ\ue7f1せ
        if (selectedExpCard == null)
        {
            this["upgradeprice"].Set(0);
            this["upgradeBtnbg"].Set(UIManager.tagNormalColor);
            this["upgradeBtnlabel"].Set(UIManager.tagNormalColor);
            this["upgradeEffect"].target.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// アップグレード\ue0ee鈕を押すと
    /// </summary>
    public void UpgradePress()
    {
        // Holding starts only when a card is selected and the player has enough coins. Later
        // shortages are caught inside Upgrade.
        if (selectedExpCard == null)
        {
            MessageBoxCtrl.ShowUp("请选择经验卡!");
            return;
        }
        if (UIManager.playerInfo.coin < selectedExpCard.stExpCard.price)
        {
            MessageBoxCtrl.ShowUp("金币不足!");
            return;
        }
        upgradePress = true;
    }

    /// <summary>
    /// アップグレード\ue0ee鈕を開放リリ\ue113
    /// </summary>
    public void UpgradeRelease()
    {
        // Releasing the button stops the per-frame Upgrade calls that Update makes.
        upgradePress = false;
    }

    private void Update()
    {
        // A start time of 0 means no cooldown is running. Once 0.1 s (upgradeCdTime) has passed
        // since the last upgrade, another one is allowed.
        if (upgradeStartTime != 0 && Time.time - upgradeStartTime >= upgradeCdTime)
        {
            upgradeStartTime = 0;
            canUpgrade = true;
        }
        //アップグレード\ue0ee鈕を長押すとアップグレードに使用可\ue33c
        if (upgradePress)
            Upgrade();
    }

    /// <summary>
    /// 弾薬を購入
    /// </summary>
    public void BuyBullet(string index)
    {
        int changeIndex = int.Parse(index);
        // Category-1 guns have unlimited ammo and cannot buy any.
        if (equipedWeaponList[changeIndex - 1].stGun.gun == 1)
            return;
        // The price follows the same quality chain as the displayed label. Quality 3 costs 500
        // coins.
        int price = equipedWeaponList[changeIndex - 1].stGun.quality == 2 ? 100 : equipedWeaponList[changeIndex - 1].stGun.quality == 3 ? 500 : equipedWeaponList[changeIndex - 1].stGun.quality == 4 ? 1000 : 2000;
        if (UIManager.playerInfo.coin < price)
        {
            MessageBoxCtrl.ShowUp("金币不足!");
            return;
        }
        //支\ue265を潰\ue047
        UIManager.playerInfo.coin -= price;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        UIManager.currentCommonPanel.UpdateMoney();
        //装備する弾薬を支\ue265完\ue159させ
        dyBulletList[equipedWeaponList[changeIndex - 1].stGun.id - 1].count += equipedWeaponList[changeIndex - 1].dyGun.bulletcount * 5;
        LocalDataService.UpdateDyBullet(dyBulletList[equipedWeaponList[changeIndex - 1].stGun.id - 1]);
        this["weapon" + changeIndex + "bulletcount"].Set("库存:" + dyBulletList[equipedWeaponList[changeIndex - 1].stGun.id - 1].count);
    }

    /// <summary>
    /// 弾薬を更\ue3bd」
    /// </summary>
    public void UpdateBullet()
    {
        // Ammo counts are reloaded from storage, since the panels that raise this event may have
        // changed them.
        dyBulletList = LocalDataService.GetAllDyBullets();
        for (int i = 1; i <= equipedWeaponList.Count; i++)
        {
            // Only occupied slots are refreshed, and category 1 keeps showing unlimited stock.
            if (equipedWeaponList[i - 1])
            {
                this["weapon" + i + "bulletcount"].Set(equipedWeaponList[i - 1].stGun.gun == 1 ? "库存:无限" : "库存:" + dyBulletList[equipedWeaponList[i - 1].stGun.id - 1].count);
            }
        }
    }

    private void OnDestroy()
    {
        // Removes every handler InitUI added, so the static events stop calling into this
        // destroyed panel.
        MainMenuUIManager.UpdateWeaponUIEvent -= UpdateWeaponUI;
        MainMenuUIManager.UpdateWeaponBulletEvent -= UpdateBullet;
        ComposeUIManager.UpdateWeaponUIEvent -= UpdateWeaponUI;
        SignUpUIManager.UpdateWeaponUIEvent -= UpdateWeaponUI;
        SignUpUIManager.UpdateWeaponBulletEvent -= UpdateBullet;
        ShopUIManager.UpdateWeaponUIEvent -= UpdateWeaponUI;
        ShopUIManager.UpdateWeaponBulletEvent -= UpdateBullet;
        EquipmentUIManager.UpdateDyRoleEvent -= OnUpdateDyRole;
    }

    #endregion イベント
}
