/*
 * Level-select tests run on MenuFixture's hub. They open the map panel at index 2 and check its
 * MapItem rows, the mission panel, the difficulty labels and the chapter reward. Items returns the
 * rows in child order, so map id n is row n−1. Difficulty is read from the rows' labels. It is
 * checked again after the equipment panel upgrades a piece, to show that the map panel follows the
 * role event. The chapter-reward checks also look at the compose and store panels, whose lists
 * must update.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuFixture;

/// <summary>
/// Issue 9: level select, the mission panel, the chapter reward. The host's part: the menu scene of MenuFixture
/// (whose weapon, compose and storage panels hear the panel's events).
/// </summary>
public class LevelSelectTests
{
    static MapItem[] Items(MapUIManager panel)
    {
        // Rows come back in child order, so row n−1 belongs to map id n.
        return panel["mapGrid"].target.GetComponentsInChildren<MapItem>();
    }

    static string[] Difficulties(MapUIManager panel, params int[] maps)
    {
        return maps.Select(id => Text(Items(panel)[id - 1], "difficulty")).ToArray();
    }

    // ---- level select ----

    [Fact]
    public void MapListShowsEveryMapScrolledToTheLastOpenAndStartsOne()
    {
        TestHost.FreshSave();
        // The first record (map 1, 2 stars) is finished. The second (map 2, no stars) is the last
        // open map.
        LocalDataService.InsertDyMap(new DyMap { star_normal = 2 });
        LocalDataService.InsertDyMap(new DyMap());

        Hub();
        MapUIManager panel = Open<MapUIManager>(2);

        MapItem[] items = Items(panel);
        Assert.Equal(LocalDataService.GetAllStMaps().Length, items.Length);
        StMap st = LocalDataService.GetStMapById(2);
        Assert.Equal("map2", TestHost.Widget<UISprite>(items[1], "icon").spriteName);
        Assert.Equal(new[] { "第2章", st.chapterName_cn, st.mission },
            new[] { Text(items[1], "chapter"), Text(items[1], "name"), Text(items[1], "mission") });
        Transform stars = items[1]["stargrid"].target.transform;
        // Map 2's star grid shows two of its three stars.
        Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => stars.GetChild(i).gameObject.activeSelf));
        Assert.True(Shown(items[1], "starbg"));
        Assert.False(Shown(items[2], "starbg"));
        // The list is scrolled by one row of 1100 to map 2 at index 1. The clip offset and the
        // position move by the same 1100 in opposite directions.
        Assert.Equal(new Vector2(1100, 0), TestHost.Widget<UIPanel>(panel, "mapPanelOffset").clipOffset);
        Assert.Equal(new Vector3(-1100, 0, 0), panel["mapPanelPos"].target.transform.localPosition);

        items[1].StartGame();
        Host.Step();

        AssertLevelStart(2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DifficultyComesFromTheRolesFightPointAndFollowsTheRoleEvent()
    {
        // The save holds what the vest's first level takes.
        OpenMenu(1000, (91, 4), (99, 1));
        MapUIManager panel = Open<MapUIManager>(2);

        // The shipped role has 20444 against maps of 17000, 20000 and 26000.
        Assert.Equal(new[] { "简单", "普通", "困难" }, Difficulties(panel, 1, 2, 4));
        Assert.Equal(UIManager.difficultyHardColor, TestHost.Widget<UILabel>(Items(panel)[3], "difficultycolor").color);

        // The equipment panel raises the role event on an upgrade: the vest's 20 defence makes 24444.
        EquipmentUIManager equipment = Open<EquipmentUIManager>(4);
        // SelectEquipment takes the equipment index as a string. Compose upgrades the vest using
        // the 4 of material 91 and 1 of material 99 given above.
        equipment.SelectEquipment("2");
        equipment.Compose();
        // Reopening the panel only brings it forward. The same panel object was already refreshed
        // by the role event.
        Open<MapUIManager>(2);

        // At 24444, map 4 (26000) drops from hard to normal, and map 2 stays normal.
        Assert.Equal(new[] { "简单", "普通" }, Difficulties(panel, 2, 4));
    }

    [Fact]
    public void AClosedMapHasNoEnterButtonAndNoStars()
    {
        // On a fresh save only map 1 is open, so row 0 has an enter button and stars, and row 1
        // has neither.
        OpenMenu(1000);
        MapUIManager panel = Open<MapUIManager>(2);

        MapItem[] items = Items(panel);
        Assert.True(Shown(items[0], "btn_enter"));
        Assert.True(Shown(items[0], "stars"));
        Assert.False(Shown(items[1], "btn_enter"));
        Assert.False(Shown(items[1], "stars"));
    }

    // ---- mission panel ----

    [Fact]
    public void MissionPanelShowsTheMapsTargetsAndDrops()
    {
        OpenMenu(1000);
        MapUIManager panel = Open<MapUIManager>(2);

        Items(panel)[0].OpenMissionPanel();

        MissionUIManager mission = GameObject.Find("MissionPanel").GetComponent<MissionUIManager>();
        StMap st = LocalDataService.GetStMapById(1);
        // The star2 target reads as 03:10, which is the 190 s that the level-end star test runs
        // past.
        Assert.Equal(new[] { "第1章", st.star1, "03:10内完成关卡", "过关时血量保持在50%以上", "　　" + st.target_cn },
            new[] { "chapter", "star1", "star2", "star3", "missioninfo" }.Select(k => Text(mission, k)));
        // Drops '8,2' (a part), '101,1' (exp card 1), '91,1' (a material) and 'null'.
        Assert.Equal(new[] { "WeaponPart_8", "EXP1", "WeaponPart_91" },
            Enumerable.Range(1, 3).Select(i => TestHost.Widget<UISprite>(mission, "rewardicon" + i).spriteName));
        Assert.Equal(new[] { LocalDataService.GetStMaterialById(8).name_cn, "普通经验卡" },
            new[] { Text(mission, "rewardname1"), Text(mission, "rewardname2") });
        Assert.Equal(new[] { "枪管", "经验卡" }, new[] { Text(mission, "rewardtype1"), Text(mission, "rewardtype2") });
        Assert.Equal(new[] { "优秀", "普通" }, new[] { Text(mission, "rewardquality1"), Text(mission, "rewardquality2") });
        // Four reward slots are read, and the fourth stays hidden for the map's "null" drop.
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(1, 4).Select(i => Shown(mission, "reward" + i)));
    }

    // ---- chapter reward ----

    [Fact]
    public void ChapterRewardAddsTheMaterialAndCoins()
    {
        // Map 1's reward: 2 of material 12 and 600 coins.
        OpenMenu(1000, (12, 3));
        MapUIManager panel = Open<MapUIManager>(2);
        MapItem item = Items(panel)[0];

        item.Gain3StarsReward();

        // 3 owned plus 2 from the reward makes 5, and 1000 coins plus 600 makes 1600. The bottom
        // bar's label shows the same value.
        Assert.Equal(5, LocalDataService.GetDyMaterialByStId(12).num);
        Assert.Equal(1600, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal("1600", Text(UIManager.currentCommonPanel, "coin"));
        Assert.True(LocalDataService.GetDyChapterRewardById(1).gain);
        Assert.False(Shown(item, "gift"));
        // The compose panel's grid 4 shows the single row for material 12 with the new count.
        Assert.Equal(5, Compose["materialGrid4"].target.GetComponentsInChildren<MaterialListItem>().Single().dyMaterial.num);
    }

    [Fact]
    public void ChapterRewardOfAMaterialNotOwnedAddsItsRow()
    {
        OpenMenu(1000);
        MapUIManager panel = Open<MapUIManager>(2);
        Transform stored = Store["grid2"].target.transform;
        int listed = stored.childCount;

        Items(panel)[0].Gain3StarsReward();

        Assert.Equal(2, LocalDataService.GetDyMaterialByStId(12).num);
        // A material that was not owned gets a new row in the store's grid 2 and in the compose
        // panel's grid 4.
        Assert.Equal(listed + 1, stored.childCount);
        Assert.Single(Compose["materialGrid4"].target.GetComponentsInChildren<MaterialListItem>());
    }
}
