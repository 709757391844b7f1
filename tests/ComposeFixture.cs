using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The menu scene as far as the compose and storage panels reach it: the roots, the prefabs those panels load (with
/// the keys and serialized fields their code reads), and the panels opened the way UIManager opens them.
/// </summary>
public static class ComposeFixture
{
    /// <summary>A fresh save that owns these parts (static id, count) and coins, and the opened menu.</summary>
    public static void OpenMenu(int coin, params (int stId, int num)[] parts)
    {
        TestHost.FreshSave();
        foreach (var part in parts)
        {
            LocalDataService.InsertDyMaterial(new DyMaterial { st_id = part.stId, num = part.num });
        }
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        info.coin = coin;
        LocalDataService.UpdatePlayerInfo(info);
        RegisterPrefabs();
        new GameObject("UI Root");
        new GameObject("Popup Root");
        ComposeUIManager.isComposeAnimationPlaying = false;

        // What UIManager.InitUI does for these panels.
        UIManager.playerInfo = LocalDataService.GetPlayerInfo();
        UIManager.uiRoot = GameObject.Find("UI Root");
        UIManager.popupRoot = GameObject.Find("Popup Root");
        UIManager.uiPanelDic = new Dictionary<int, GameCtrlBase>();
        UIManager.uiPanelDic.Add(1, TestHost.Screen<GameCtrlBase>(UIManager.uiRoot));
        UIManager.uiPanelDic.Add(3, WeaponUIManager.OpenWeaponPanel());
        UIManager.uiPanelDic.Add(5, ComposeUIManager.OpenComposePanel());
        UIManager.uiPanelDic.Add(6, StoreUIManager.OpenStorePanel());
        UIManager.currentCommonPanel = CommonUIManager.OpenCommonPanel();
    }

    public static ComposeUIManager Compose { get { return (ComposeUIManager)UIManager.uiPanelDic[5]; } }

    public static StoreUIManager Store { get { return (StoreUIManager)UIManager.uiPanelDic[6]; } }

    /// <summary>Picks the owned part on its tab, and lets the select effect fly into the slot.</summary>
    public static void PutInSlot(int stId)
    {
        StMaterial st = LocalDataService.GetStMaterialById(stId);
        Compose.SelectMaterialType(st.part.ToString());
        MaterialListItem item = Compose["materialGrid" + st.part].target.GetComponentsInChildren<MaterialListItem>()
            .First(x => x.stMaterial.id == stId);
        Host.Send(item.gameObject, "Select");
        Host.RunUntil(() => Slot(st.part).stMaterial?.id == stId, 60);
    }

    public static MaterialInfoItem Slot(int part)
    {
        return Compose["composeMaterialGrid"].target.transform.GetChild(part - 1).GetComponentsInChildren<MaterialInfoItem>()[0];
    }

    /// <summary>Presses compose with the test's seed and plays the animation until the result popup shows.</summary>
    public static ComposeResultPopup RunCompose(int seed)
    {
        // A popup closed just before goes at the end of this frame.
        Host.Step();
        Host.Seed(seed);
        Compose.Compose();
        Host.RunUntil(() => GameObject.Find("ComposeResultPopup") != null, 1000);
        return GameObject.Find("ComposeResultPopup")?.GetComponent<ComposeResultPopup>();
    }

    public static string Text(GameCtrlBase screen, string key)
    {
        return TestHost.Widget<UILabel>(screen, key).text;
    }

    static string[] Keys(string format, int count)
    {
        return Enumerable.Range(1, count).Select(i => string.Format(format, i)).ToArray();
    }

    static T Prefab<T>(string path, params string[][] keys) where T : GameCtrlBase
    {
        T screen = TestHost.Screen<T>(Host.NewPrefab(path), keys.SelectMany(k => k).ToArray());
        Host.RegisterResource(path, screen.gameObject);
        return screen;
    }

    /// <summary>A child object of the screen with component W, set into the screen's serialized field.</summary>
    static W Part<W>(Component screen, string field) where W : Component
    {
        GameObject go = new GameObject(field);
        go.transform.parent = screen.transform;
        W w = go.AddComponent<W>();
        if (w is Behaviour b)
        {
            b.enabled = false;
        }
        TestHost.Set(screen, field, w);
        return w;
    }

    static void Children(GameCtrlBase screen, string key, int count, bool withRenderer = false)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = new GameObject(key + i);
            go.transform.parent = screen[key].target.transform;
            if (withRenderer)
            {
                go.AddComponent<MeshRenderer>();
            }
        }
    }

    static void RegisterPrefabs()
    {
        string[] item = { "quality:UISprite.color", "frame:UISprite.color", "icon:UISprite.spriteName", "name", "select:Transform" };

        // Compose panel, its list items, slots, select effect, result and tips popups.
        ComposeUIManager compose = Prefab<ComposeUIManager>("UIPrefabs/MainMenu/ComposePanel",
            Keys("materialGrid{0}:UIGrid.repositionNow", 5), Keys("tag{0}bgcolor:UISprite.color", 5),
            Keys("tag{0}labelcolor:UILabel.color", 5), Keys("materialPanel{0}:Transform", 5), Keys("arrow{0}:Transform", 5),
            new[] { "composeMaterialGrid:Transform", "composeBtnbg:UISprite.color", "composeBtnlabel:UILabel.color",
                "composeBtnEffect:Transform", "3dui:Transform", "composeready:Transform", "composing:Transform",
                "3dcomposing:Transform", "3dgunpart:Transform", "3dgunbase:Transform" });
        Children(compose, "composeMaterialGrid", 5);
        Children(compose, "3dgunpart", 5, true);
        Children(compose, "3dgunbase", 5);
        Part<TweenPosition>(compose, "leftPanelTP");
        Part<TweenPosition>(compose, "rightPanelTP");
        Part<TweenPosition>(compose, "subPanelTP");
        Part<TweenAlpha>(compose, "subPanelTA");
        Part<TweenAlpha>(compose, "composeTA");

        MaterialListItem listItem = Prefab<MaterialListItem>("UIPrefabs/MainMenu/MaterialListItem", item, new[] { "num" });
        Part<TweenScale>(listItem, "selectTS");
        Prefab<MaterialInfoItem>("UIPrefabs/MainMenu/MaterialInfoItem", new[] { "info:Transform", "typebase",
            "btn_cancel:Transform", "base:UISprite.color", "name", "type", "quality", "qualitycolor:UILabel.color",
            "qualitypos:Transform.localPosition", "icon:UISprite.spriteName", "progress:UISprite.fillAmount",
            "successed:Transform", "failed:Transform" });

        GameObject effect = Host.NewPrefab("Effect_SelectMaterial");
        TweenPosition flight = effect.AddComponent<TweenPosition>();
        flight.enabled = false;
        flight.onFinished.Add(new EventDelegate(effect.AddComponent<UISelectMaterialEffect>().OnFinished));
        Host.RegisterResource("New/Effect/UI/Effect_SelectMaterial", effect);

        Prefab<ComposeResultPopup>("UIPrefabs/MainMenu/ComposeResultPopup",
            new[] { "content", "contentpos:Transform.localPosition", "3dgun:Transform" });
        ComposeTipsPopup tips = Prefab<ComposeTipsPopup>("UIPrefabs/MainMenu/ComposeTipsPopup", Keys("tip{0}:Transform", 3));
        foreach (string key in Keys("tip{0}", 3))
        {
            tips[key].target.gameObject.SetActive(false);
        }
        Prefab<MessageBoxCtrl>("UIPrefabs/MainMenu/MessageBox", new[] { "messagelb" });

        // Storage panel and its items; each grid sits in a clipped scroll view.
        StoreUIManager store = Prefab<StoreUIManager>("UIPrefabs/MainMenu/StorePanel",
            Keys("grid{0}:UIGrid.repositionNow", 2), Keys("tag{0}bgcolor:UISprite.color", 2),
            Keys("tag{0}labelcolor:UILabel.color", 2), Keys("subPanel{0}:Transform", 2),
            new[] { "name", "quality", "qualitycolor:UILabel.color", "type", "icon:UISprite.spriteName", "qualitypos:Transform.localPosition" });
        foreach (string key in Keys("grid{0}", 2))
        {
            GameObject view = new GameObject("scroll" + key);
            view.transform.parent = store.transform;
            view.AddComponent<UIPanel>();
            store[key].target.transform.parent = view.transform;
        }
        Part<TweenPosition>(store, "storePanelTP");
        Part<TweenPosition>(store, "subPanelTP");
        Part<TweenAlpha>(store, "subPanelTA");
        Part<TweenPosition>(store, "detailInfoTP");
        Part<TweenScale>(store, "detailInfoTS");
        Part<TweenAlpha>(store, "detailInfoTA");
        StoreItem storeItem = Prefab<StoreItem>("UIPrefabs/MainMenu/StoreItem", item);
        Part<TweenScale>(storeItem, "selectTS");
        Part<UILabel>(storeItem, "num");

        // Weapon panel (it hears of composed guns and refreshes the ammunition) and the common bar.
        string[] slot = { "atk", "hit", "cri", "leth", "atkspeed", "bullet", "reload", "stability", "level", "name", "type",
            "quality", "btnlabel", "bulletname", "bulletcount", "bulletprice", "icon:UISprite.spriteName",
            "bulleticon:UISprite.spriteName", "qualitycolor:UILabel.color", "qualitypos:Transform.localPosition",
            "upgradebtn:Transform", "btn:Transform", ":Transform" };
        WeaponUIManager weapon = Prefab<WeaponUIManager>("UIPrefabs/MainMenu/WeaponPanel",
            Keys("weaponGrid{0}:UIGrid.repositionNow", 6), slot.Select(k => "weapon1" + k).ToArray(),
            slot.Select(k => "weapon2" + k).ToArray(), new[] { "3dui:Transform" });
        Part<TweenPosition>(weapon, "weaponListTP");
        Part<TweenPosition>(weapon, "upgradeSubPanelTP");
        TestHost.Set(weapon, "weaponBulletBtn", new[] { new GameObject("bulletBtn1"), new GameObject("bulletBtn2") });
        foreach (GameObject btn in weapon.weaponBulletBtn)
        {
            btn.transform.parent = weapon.transform;
        }
        WeaponItem weaponItem = Prefab<WeaponItem>("UIPrefabs/MainMenu/WeaponItem", item, new[] { "bag1:Transform", "bag2:Transform" });
        Part<TweenScale>(weaponItem, "selectTS");

        CommonUIManager common = Prefab<CommonUIManager>("UIPrefabs/MainMenu/CommonPanel",
            new[] { "weaponpiece", "coin", "diamond", "btnGrid:Transform" }, Keys("labelcolor{0}:UILabel.color", 8));
        Children(common, "btnGrid", 9);
        Part<TweenWidth>(common, "tw");
    }
}
