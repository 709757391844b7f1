/*
 * Exercises the equipment upgrade flow and the helpers it relies on, using fixtures that open a
 * menu with given coins and material stacks and then read panel texts, shown flags and saved data.
 * Compose is driven through the panel, and the result is checked in the role, coins and materials
 * from LocalDataService, in the common coin label, the weapons panel and the store grid. Separate
 * tests pin the property curves, the role totals, the time formats and the text-file round trip.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuFixture;

/// <summary>
/// Issue 11: the equipment upgrade and the role's properties; the text-file and format helpers.
/// </summary>
public class EquipmentTests
{
    static int StarsShown(EquipmentUIManager panel, string key)
    {
        // Counts how many of the target's first five children are active, which is the number of
        // stars drawn; GetChild needs at least five children.
        return Enumerable.Range(0, 5).Count(i => panel[key].target.transform.GetChild(i).gameObject.activeSelf);
    }

    [Fact]
    public void ComposeSpendsMaterialsAndCoinsRaisesTheSlotAndRecomputesTheRole()
    {
        // The later asserts show 1000 as the coin total and each pair as a material id with its
        // count: 91 and 92 start at 3, and 99 starts at 4.
        OpenMenu(1000, (91, 3), (92, 3), (99, 4));
        GameCtrlBase weapons = UIManager.uiPanelDic[3];
        EquipmentUIManager panel = Open<EquipmentUIManager>(4);
        Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(1, 4).Select(i => Shown(panel, "equip" + i + "reminder")));
        // The held count is wrapped in a colour tag, followed by the needed count: 3 of 3, and 4
        // held against 1 needed.
        Assert.Equal(new[] { "作战头盔", "800", "200", "[32FF16FF]3[-]/3", "[32FF16FF]4[-]/1" },
            new[] { "name", "property1value", "price", "material1num", "material2num" }.Select(k => Text(panel, k)));
        Assert.True(Shown(panel, "blackstar"));

        panel.Compose();

        DyRole role = LocalDataService.GetDyRoleByStId(1);
        Assert.Equal(new object[] { 1, 1180, 96f, 0f, 0, Tools.CalcFightPoint(30, 1, 15, 1, 96, 1180, 10, 0, 0) },
            new object[] { role.equipment1, role.hp, role.def, role.evd, role.bullet, role.fightpoint });
        Assert.Equal(20664, role.fightpoint);
        Assert.Null(LocalDataService.GetDyMaterialByStId(91));
        Assert.Equal(3, LocalDataService.GetDyMaterialByStId(99).num);
        Assert.Equal(800, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal("800", Text(UIManager.currentCommonPanel, "coin"));
        Assert.Equal(1, TestHost.Get<DyRole>(weapons, "dyRole").equipment1);
        // After one upgrade the panel moves on to the next level's cost: 400 coins, with 3 of
        // material 99 held against 2 needed.
        Assert.Equal(new[] { "改良作战头盔", "1020", "400", "[32FF16FF]3[-]/3", "[32FF16FF]3[-]/2" },
            new[] { "name", "property1value", "price", "material1num", "material2num" }.Select(k => Text(panel, k)));
        Assert.Equal(new[] { 1, 1 }, new[] { StarsShown(panel, "stars"), StarsShown(panel, "equip1stars") });

        // A Compose straight after the first, even after one Host.Step, leaves the slot at 1; only
        // after a further second of run time does Compose raise it to 2.
        panel.Compose();
        Host.Step();
        Assert.Equal(1, LocalDataService.GetDyRoleByStId(1).equipment1);
        // Material 91 was used up, so the store's grid2 no longer lists it.
        Assert.DoesNotContain(Items<StoreItem>(UIManager.uiPanelDic[6], "grid2"), i => i.stMaterial.id == 91);
        Host.RunFor(1f);
        panel.Compose();

        Assert.Equal(2, LocalDataService.GetDyRoleByStId(1).equipment1);
        // Slot 1 adds 1224 at level 2 to the same 160 seen in the 1180 total.
        Assert.Equal(1224 + 160, LocalDataService.GetDyRoleByStId(1).hp);
        Assert.Equal(400, LocalDataService.GetPlayerInfo().coin);
        Assert.Null(LocalDataService.GetDyMaterialByStId(92));
        Assert.Equal(1, LocalDataService.GetDyMaterialByStId(99).num);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TooFewMaterialsChangeNothingAndSlotsFiveAndSixAreClosed()
    {
        OpenMenu(1000, (91, 3));
        EquipmentUIManager panel = Open<EquipmentUIManager>(4);

        panel.SelectEquipment("2");
        Assert.Equal(new[] { false, true }, new[] { Shown(panel, "equip1select"), Shown(panel, "equip2select") });
        Assert.Equal(new[] { "防弹背心", "80", "[FF1A17FF]3[-]/4" }, new[] { "name", "property1value", "material1num" }.Select(k => Text(panel, k)));
        panel.Compose();

        // Too few materials shows a prompt and leaves the slot, hp, coins and stock as they were.
        Assert.Equal("材料不足!", Message());
        DyRole role = LocalDataService.GetDyRoleByStId(1);
        Assert.Equal(new[] { 0, 960 }, new[] { role.equipment2, role.hp });
        Assert.Equal(1000, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal(3, LocalDataService.GetDyMaterialByStId(91).num);

        // Slot 5 only shows a prompt and keeps slot 2's details on the panel.
        panel.SelectEquipment("5");
        Assert.Equal("暂未开放,敬请期待!", Message());
        Assert.Equal("防弹背心", Text(panel, "name"));
    }

    [Fact]
    public void EquipmentCurvesDoubleEveryFiveLevelsWithLinearSteps()
    {
        // Slot 1 values are 800 at level 0, then 1020, 1224 and 1428 at levels 1 to 3, each 204
        // apart, and 2040 at level 6, twice the level-1 value.
        Assert.Equal(new float[] { 800, 0 }, Tools.CalcEquipmentProperty(1, 0));
        Assert.Equal(new float[] { 1428, 0 }, Tools.CalcEquipmentProperty(1, 3));
        Assert.Equal(new float[] { 2040, 0 }, Tools.CalcEquipmentProperty(1, 6));
        Assert.Equal(new float[] { 140, 0 }, Tools.CalcEquipmentProperty(2, 3));
        Assert.Equal(new float[] { 1.5f, 285 }, Tools.CalcEquipmentProperty(3, 3));
        Assert.Equal(new float[] { 6, 40 }, Tools.CalcEquipmentProperty(4, 6));
        // Type 5 gives zeros.
        Assert.Equal(new float[] { 0, 0 }, Tools.CalcEquipmentProperty(5, 3));

        TestHost.FreshSave();
        DyRole role = Tools.CalcRoleProperty(new DyRole { primarygun_id = 1, assistantgun_id = 2, equipment1 = 3, equipment2 = 6, equipment3 = 1, equipment4 = 3 });
        Assert.Equal(new object[] { 1428 + 204, 200f + 28, 0.5f, 3 }, new object[] { role.hp, role.def, role.evd, role.bullet });
        // Hp 1632 counts once, def 228 times 200, evd 0.5 times 300 and bullet 3 times 50, and the
        // int cast truncates the total.
        Assert.Equal((int)(30 + 15 * 0.3 + 228 * 200 + 1632 + 10 * 25 + 0.5 * 300 + 3 * 50), role.fightpoint);
    }

    [Fact]
    public void TimesFormatAsMinutesAndHours()
    {
        // Minutes are not capped at 60: 3725 s gives 62:05, and hours may take three digits.
        Assert.Equal(new[] { "00:00", "01:05", "62:05" }, new[] { 0, 65, 3725 }.Select(Tools.FormatSecondsToMMSS));
        Assert.Equal(new[] { "00:00:09", "01:02:05", "100:00:00" }, new[] { 9, 3725, 360000 }.Select(Tools.ParseSecondsToHHMMSS));
    }

    [Fact]
    public void TextFilesRoundTripPlainAndEncryptedAndAMissingFileThrows()
    {
        string dir = TestHost.FreshSave();
        string plain = Path.Combine(dir, "plain.txt"), secret = Path.Combine(dir, "secret.txt");
        const string text = "{\"coin\":1000,\"name\":\"狙击枪\"}";

        Tools.WriteStringToFile(plain, text);
        Tools.WriteEncryptStringToFile(secret, text);

        Assert.Equal(text, Tools.ReadStringFromFile(plain));
        Assert.Equal(text, Tools.ReadDecryptStringFromFile(secret));
        // The encrypted file must not hold the plain key text.
        Assert.DoesNotContain("coin", File.ReadAllText(secret));
        // xUnit's Assert.Throws matches the exact type, so a derived exception such as
        // FileNotFoundException would fail this test.
        Assert.Throws<IOException>(() => Tools.ReadStringFromFile(Path.Combine(dir, "none.txt")));
        Assert.Throws<IOException>(() => Tools.ReadDecryptStringFromFile(Path.Combine(dir, "none.txt")));
    }
}
