/*
 * Runs the compose screen end to end. Each test opens the menu with a coin total and a stock of
 * (part id, count) pairs, opens screen 5, puts parts in their slots, then presses compose and
 * checks the save, the popup text and the other screens. RunCompose takes a number the tests treat
 * as a seed, and it decides between a gun, weapon pieces and a failure. Every compose shown here
 * costs 100 coins and one of each slotted part, even when it fails.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuFixture;

public class ComposeTests
{
    [Fact]
    public void FivePartsComposeIntoAGun()
    {
        int[] parts = { 1, 4, 7, 10, 13 };
        OpenMenu(1000, parts.Select(id => (id, 2)).ToArray());
        Open<ComposeUIManager>(5);
        foreach (int id in parts)
        {
            PutInSlot(id);
        }

        ComposeResultPopup popup = RunCompose(1);

        DyGun gun = LocalDataService.GetLastDyGun();
        StGun st = LocalDataService.GetStGunById(gun.stgun_id);
        // Three guns: the two already in the save plus the new one.
        Assert.Equal(3, LocalDataService.GetAllDyGuns().Length);
        Assert.Equal(2, st.quality);
        // This seed raises the attack, which names the gun.
        Assert.Equal("危险的" + st.name_cn, gun.name);
        // The static attack is a comma-separated string; its first value is the base that the new
        // gun must exceed.
        Assert.True(gun.attackdamage > float.Parse(st.attackdamage.Split(',')[0]));
        Assert.StartsWith("合成成功!获得" + gun.name + "(", Text(popup, "content"));
        // 1000 coins minus one compose at 100; the menu's coin label shows the same figure.
        Assert.Equal(900, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal("900", Text(UIManager.currentCommonPanel, "coin"));
        Assert.All(parts, id => Assert.Equal(1, LocalDataService.GetDyMaterialByStId(id).num));
        // The new gun gets a bullet row of 300, keyed by its static gun id.
        Assert.Equal(300, LocalDataService.GetDyBulletById(st.id).count);
        // The store grid and the panel under uiPanelDic key 3 both list the new gun without being
        // reopened.
        Assert.Contains(Store["grid1"].target.GetComponentsInChildren<StoreItem>(), i => i.dyGun.name == gun.name);
        Assert.Contains(UIManager.uiPanelDic[3].GetComponentsInChildren<WeaponItem>(), i => i.dyGun.name == gun.name);

        Host.Send(popup.gameObject, "Close");
        Assert.False(ComposeUIManager.isComposeAnimationPlaying);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChanceCountsPartsOfTheSameQualityAndComposeNeedsFivePartsAndCoins()
    {
        // Qualities 2, 3, 2, 4, 2 for parts 1 to 5.
        int[] parts = { 1, 34, 7, 70, 13 };
        OpenMenu(100, parts.Select(id => (id, 1)).Append((16, 1)).ToArray());
        Open<ComposeUIManager>(5);
        // Part 16 goes in first. After the loop, slot 1 holds part 1, so a part put into a filled
        // slot replaces the part already there.
        foreach (int id in parts.Prepend(16))
        {
            PutInSlot(id);
        }

        // One part a slot: the scope put in last took the slot of the first one.
        Assert.Equal(1, Slot(1).stMaterial.id);
        Assert.True(Compose["materialPanel5"].target.gameObject.activeSelf);
        Assert.False(Compose["materialPanel1"].target.gameObject.activeSelf);
        // This is read from the private field: the three quality-2 parts show 60, and the single
        // quality-3 and quality-4 parts show 50.
        Assert.Equal(new List<int> { 60, 50, 60, 50, 60 }, TestHost.Get<List<int>>(Compose, "everyPartComposeProbability"));

        // With only 100 coins the press is refused with the coin message.
        Compose.Compose();
        Assert.Equal("金币不足!", Text(MessageBoxCtrl.instance, "messagelb"));
        // Ten seconds pass so that any delayed result would have appeared; none does, and no coins
        // or parts are spent.
        Host.RunFor(10f);
        Assert.Null(GameObject.Find("ComposeResultPopup"));
        Assert.Equal(100, LocalDataService.GetPlayerInfo().coin);
        Assert.All(parts, id => Assert.Equal(1, LocalDataService.GetDyMaterialByStId(id).num));

        // Emptying slot 5 leaves four parts, and the parts message wins over the coin shortage, so
        // the part check comes first.
        Host.Send(Slot(5).gameObject, "RemoveMaterial");
        Compose.Compose();
        Assert.Equal("请放入足够的材料!", Text(MessageBoxCtrl.instance, "messagelb"));

        Compose.OpenTips("2");
        Assert.NotNull(GameObject.Find("tip2"));
        Assert.Null(GameObject.Find("tip1"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ResultPopupTellsThisComposeAndAFailureStillUsesTheParts()
    {
        // Five parts of quality 4: a gun of quality 4 or weapon pieces.
        int[] parts = { 61, 64, 67, 70, 73 };
        OpenMenu(1000, parts.Select(id => (id, 3)).ToArray());
        Open<ComposeUIManager>(5);
        foreach (int id in parts)
        {
            PutInSlot(id);
        }

        // Seeds 1, 2 and 6 give a gun, one weapon piece and a failure, in that order.
        ComposeResultPopup popup = RunCompose(1);
        Assert.StartsWith("合成成功!获得" + LocalDataService.GetLastDyGun().name + "(", Text(popup, "content"));
        Host.Send(popup.gameObject, "Close");

        popup = RunCompose(2);
        Assert.Equal("合成成功!获得武器碎片1个", Text(popup, "content"));
        Assert.Equal(1, LocalDataService.GetPlayerInfo().weaponpiece);
        Host.Send(popup.gameObject, "Close");

        popup = RunCompose(6);
        Assert.Equal("合成失败!", Text(popup, "content"));
        Assert.Equal(3, LocalDataService.GetAllDyGuns().Length);
        Assert.Equal(1, LocalDataService.GetPlayerInfo().weaponpiece);
        // Three composes at 100 each; the failed third one is still charged.
        Assert.Equal(700, LocalDataService.GetPlayerInfo().coin);
        // Each part started at 3 and lost one per compose, so its row is deleted rather than left
        // at zero.
        Assert.All(parts, id => Assert.Null(LocalDataService.GetDyMaterialByStId(id)));

        Host.Send(popup.gameObject, "Close");
        // With no stock left, closing the popup clears every slot; Slot is indexed by the part
        // number from the static row.
        Assert.All(parts, id => Assert.Null(Slot(LocalDataService.GetStMaterialById(id).part).stMaterial));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PartsFromTheGiftPackAreSpentInTheSave()
    {
        OpenMenu(2000);
        Open<SignUpUIManager>(7).BuyGift();
        int[] parts = { 3, 6, 9, 12, 15 };
        int[] got = parts.Select(id => LocalDataService.GetDyMaterialByStId(id).num).ToArray();

        Open<ComposeUIManager>(5);
        foreach (int id in parts)
        {
            PutInSlot(id);
        }
        Host.Send(RunCompose(1).gameObject, "Close");

        // A part that was used up has no row, so a missing row counts as zero.
        Assert.Equal(got.Select(n => n - 1), parts.Select(id => LocalDataService.GetDyMaterialByStId(id)?.num ?? 0));
    }

    [Fact]
    public void AfterAComposeUsesUpAPartTheNextPressAsksForParts()
    {
        int[] parts = { 1, 4, 7, 10, 13 };
        // Part 1 gets one piece and the others get two, so a single compose uses part 1 up.
        OpenMenu(1000, parts.Select(id => (id, id == 1 ? 1 : 2)).ToArray());
        Open<ComposeUIManager>(5);
        foreach (int id in parts)
        {
            PutInSlot(id);
        }
        Host.Send(RunCompose(1).gameObject, "Close");

        Compose.Compose();

        // The emptied slot makes the press ask for parts; the coins and the other parts stay as
        // they were.
        Assert.Equal("请放入足够的材料!", Message());
        Assert.Equal(900, LocalDataService.GetPlayerInfo().coin);
        Assert.All(parts.Skip(1), id => Assert.Equal(1, LocalDataService.GetDyMaterialByStId(id).num));
        Assert.Empty(Host.Errors);
    }
}
