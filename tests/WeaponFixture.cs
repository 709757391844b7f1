using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Issues 10 and 11: the host's part of the UI scene for the weapons and equipment panels: the roots, the
/// profile, the bottom bar, the panels' prefabs with their keys (as UIManager opens them) and the owned
/// items a save would hold before the job.
/// </summary>
public static class WeaponFixture
{
    public static void Scene()
    {
        TestHost.FreshSave();
        UIManager.uiRoot = new GameObject("UI Root");
        UIManager.popupRoot = new GameObject("Popup Root");
        UIManager.playerInfo = LocalDataService.GetPlayerInfo();
        UIManager.uiPanelDic = new Dictionary<int, GameCtrlBase>();
        UIManager.currentCommonPanel = TestHost.Screen<CommonUIManager>(UIManager.uiRoot, "weaponpiece", "coin", "diamond");
        MessageBoxCtrl box = Prefab<MessageBoxCtrl>("UIPrefabs/MainMenu/MessageBox", "messagelb CloseBtn OkBtnLabel");
        box._grid = Child<UIGrid>(box);
        foreach (string effect in new[] { "Effect_UpgradeSuccess", "Effect_Button", "Effect_EquipmentLevelUp" })
        {
            Host.RegisterResource("New/Effect/UI/" + effect, Host.NewPrefab(effect));
        }
        for (int id = 1; id <= 16; id++)
        {
            Host.RegisterResource("UIPrefabs/Weapon/Weapon" + id, Host.NewPrefab("Weapon" + id));
        }
    }

    public static T Prefab<T>(string path, string keys) where T : GameCtrlBase
    {
        T screen = TestHost.Screen<T>(Host.NewPrefab(path), keys.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        Host.RegisterResource(path, screen.gameObject);
        return screen;
    }

    public static Transform Node(Component parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.transform;
    }

    public static C Child<C>(Component parent) where C : Component
    {
        return Node(parent, typeof(C).Name).gameObject.AddComponent<C>();
    }

    static string Each(string format, string parts)
    {
        return string.Join(" ", new[] { 1, 2 }.SelectMany(i => parts.Split(' ').Select(p => string.Format(format, i, p))));
    }

    static void Hide(GameCtrlBase screen, string keys)
    {
        foreach (string key in keys.Split(' '))
        {
            screen[key].target.gameObject.SetActive(false);
        }
    }

    public static string Label(GameCtrlBase screen, string key)
    {
        return TestHost.Widget<UILabel>(screen, key).text;
    }

    public static bool Shown(GameCtrlBase screen, string key)
    {
        return screen[key].target.gameObject.activeSelf;
    }

    public static string Message()
    {
        return MessageBoxCtrl.instance ? Label(MessageBoxCtrl.instance, "messagelb") : null;
    }

    public static WeaponUIManager OpenWeaponPanel()
    {
        WeaponUIManager w = Prefab<WeaponUIManager>("UIPrefabs/MainMenu/WeaponPanel", "weapon1 weapon2 3dui expgrid:UIGrid.repositionNow "
            + "upgradeprice upgradeBtnbg upgradeBtnlabel upgradeEffect upgradeEffectParent weapon3icon weapon3name weapon3type weapon3level weapon3exp "
            + string.Join(" ", Enumerable.Range(1, 6).Select(i => "weaponGrid" + i + ":UIGrid.repositionNow")) + " "
            + Each("weapon{0}{1}", "btn upgradebtn atk hit cri leth atkspeed bullet reload stability level icon name type quality qualitycolor "
            + "qualitypos btnlabel bulletname bulletcount bulleticon bulletprice atkdelta hitdelta cridelta lethdelta atkspeeddelta bulletdelta "
            + "reloaddelta stabilitydelta").Replace("qualitycolor", "qualitycolor:UISprite.color"));
        Hide(w, "weapon1upgradebtn weapon2upgradebtn upgradeEffect");
        w.weaponListTP = Child<TweenPosition>(w);
        w.upgradeSubPanelTP = Child<TweenPosition>(w);
        w.weaponBulletBtn = new[] { Node(w, "bulletbtn1").gameObject, Node(w, "bulletbtn2").gameObject };
        WeaponItem item = Prefab<WeaponItem>("UIPrefabs/MainMenu/WeaponItem", "quality:UISprite.color frame:UISprite.color icon name bag1 bag2 select");
        item.selectTS = Child<TweenScale>(item);
        Hide(item, "bag1 bag2 select");
        ExpCardItem card = Prefab<ExpCardItem>("UIPrefabs/MainMenu/ExpCardItem", "quality:UISprite.color frame:UISprite.color icon name count select");
        card.selectTS = Child<TweenScale>(card);
        Hide(card, "select");
        UIManager.uiPanelDic[3] = WeaponUIManager.OpenWeaponPanel();
        Host.Step();
        return (WeaponUIManager)UIManager.uiPanelDic[3];
    }

    // The equipment panel (4) with the 3D role preview it shows: one model per static gun id under "weapons".
    public static EquipmentUIManager OpenEquipmentPanel()
    {
        string equips = string.Join(" ", Enumerable.Range(1, 4).SelectMany(i => "stars:UIGrid.repositionNow name quality qualitycolor qualitypos icon reminder select"
            .Split(' ').Select(p => "equip" + i + p)));
        string materials = string.Join(" ", Enumerable.Range(1, 3).SelectMany(i => new[] { "material" + i, "material" + i + "icon", "material" + i + "name", "material" + i + "num" }));
        EquipmentUIManager e = Prefab<EquipmentUIManager>("UIPrefabs/MainMenu/EquipmentPanel", "character 3dui name quality qualitycolor qualitypos type icon "
            + "blackstar stars:UIGrid.repositionNow property1name property1value property2 property2name property2value upgrade max "
            + "materials:UIGrid.repositionNow price upgradeBtnbg upgradeBtnlabel upgradeEffect " + materials + " " + equips);
        foreach (string stars in new[] { "stars", "equip1stars", "equip2stars", "equip3stars", "equip4stars" })
        {
            for (int i = 0; i < 5; i++)
            {
                Node(e[stars].target, "star" + i);
            }
        }
        Hide(e, "equip2select equip3select equip4select");
        foreach (string list in new[] { "star1TAList", "star2TAList", "star3TAList", "star4TAList" })
        {
            TestHost.Get<List<TweenAlpha>>(e, list).Add(Child<TweenAlpha>(e));
        }
        GameObject player = Host.NewPrefab("Sakura_UI");
        UIPlayerCtrl ctrl = player.AddComponent<UIPlayerCtrl>();
        ctrl.animator = player.AddComponent<Animator>();
        ctrl.weapons = Node(ctrl, "weapons");
        for (int i = 1; i <= 16; i++)
        {
            Node(ctrl.weapons, "weapon" + i).gameObject.SetActive(false);
        }
        Host.RegisterResource("New/Player/Sakura/Sakura_UI", player);
        UIManager.uiPanelDic[4] = EquipmentUIManager.OpenEquipmentPanel();
        Host.Step();
        return (EquipmentUIManager)UIManager.uiPanelDic[4];
    }

    // The storage panel (6), which lists the materials and listens to their changes.
    public static StoreUIManager OpenStorePanel()
    {
        StoreUIManager s = Prefab<StoreUIManager>("UIPrefabs/MainMenu/StorePanel", "grid1:UIGrid.repositionNow grid2:UIGrid.repositionNow "
            + "name quality qualitycolor type icon qualitypos " + Each("tag{0}{1}", "bgcolor labelcolor") + " subPanel1 subPanel2");
        foreach (string tween in new[] { "storePanelTP", "subPanelTP", "detailInfoTP" })
        {
            TestHost.Set(s, tween, Child<TweenPosition>(s));
        }
        TestHost.Set(s, "subPanelTA", Child<TweenAlpha>(s));
        TestHost.Set(s, "detailInfoTA", Child<TweenAlpha>(s));
        TestHost.Set(s, "detailInfoTS", Child<TweenScale>(s));
        StoreItem item = Prefab<StoreItem>("UIPrefabs/MainMenu/StoreItem", "quality frame icon name select");
        item.num = Child<UILabel>(item);
        item.selectTS = Child<TweenScale>(item);
        return (StoreUIManager)(UIManager.uiPanelDic[6] = StoreUIManager.OpenStorePanel());
    }

    // ---- what the save holds before the job (won or bought in other jobs) ----

    public static DyGun OwnGun(int stId, int level = 1, int exp = 0)
    {
        StGun st = LocalDataService.GetStGunById(stId);
        Func<string, float> first = s => float.Parse(s.Split(',')[0]);
        LocalDataService.InsertDyGun(new DyGun
        {
            stgun_id = stId, name = st.name_cn, level = level, exp = exp, attackdamage = first(st.attackdamage), hitrating = first(st.hitrating),
            criticalstrike = first(st.criticalstrike), criticalstrikedamage = first(st.criticalstrikedamage), lethality = first(st.lethality),
            attackspeed = st.attackspeed, bulletcount = (int)first(st.bulletcount), reloadtime = first(st.reloadtime),
            stability = first(st.stability), range = st.range
        });
        return LocalDataService.GetLastDyGun();
    }

    public static void OwnExpCard(int stId, int count)
    {
        LocalDataService.InsertDyExpCar(new DyExpCard { st_id = stId, count = count });
    }

    public static void OwnMaterial(int stId, int num)
    {
        LocalDataService.InsertDyMaterial(new DyMaterial { st_id = stId, num = num });
    }

    public static I[] Items<I>(GameCtrlBase screen, string key) where I : Component
    {
        Transform grid = screen[key].target.transform;
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<I>()).Where(i => i).ToArray();
    }
}
