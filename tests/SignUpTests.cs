/*
 * Drives the sign-in panel of a menu scene built from a fresh save, then checks the saved profile,
 * the common panel's coin label and the panel's own widgets after each call. OpenSignUp sets the
 * coins and the days already signed before the hub is built, so every test starts from a known
 * point in the week. Gained reads the seven day slots back as booleans. The tests cover which day
 * may be signed and what it pays, the prices of the gift pack and VIP, VIP's one-time purchase and
 * once-a-day reward, and the reset a new day brings.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuFixture;

/// <summary>
/// Issue 13: the daily sign-in, the gift pack, VIP. The host's part: the menu scene of MenuFixture (whose weapon,
/// compose and storage panels hear the sign-in panel's events).
/// </summary>
public class SignUpTests
{
    // A save that signed this many days before today, and the sign-in panel opened from the bottom bar.
    static SignUpUIManager OpenSignUp(int coin, int signDay = 0)
    {
        // The profile is written after FreshSave and before Hub(), so the menu and the sign-in
        // panel are built from these values; with signDay 1 the panel shows day 1 as gained.
        TestHost.FreshSave();
        Profile(p => { p.coin = coin; p.signDay = signDay; });
        Hub();
        return Open<SignUpUIManager>(7);
    }

    static bool[] Gained(SignUpUIManager panel)
    {
        // A day counts as gained only when its gained mark shows and its gain button is hidden, so
        // a slot where both or neither show reads false; index 0 is day 1.
        return Enumerable.Range(1, 7).Select(i => Shown(panel, "day" + i + "gained") && !Shown(panel, "day" + i + "gain")).ToArray();
    }

    // ---- daily sign-in ----

    [Fact]
    public void SigningTheNextDayGivesItsReward()
    {
        SignUpUIManager panel = OpenSignUp(1000, 1);
        Assert.Equal(new[] { true, false, false, false, false, false, false }, Gained(panel));

        // Day 2 pays 500 coins: 1000 becomes 1500, signDay moves from 1 to 2, and today is marked
        // as signed.
        panel.SignUp("2");

        PlayerInfo info = LocalDataService.GetPlayerInfo();
        Assert.Equal(1500, info.coin);
        Assert.Equal(2, info.signDay);
        Assert.True(info.isSignUped);
        Assert.Equal("1500", Text(UIManager.currentCommonPanel, "coin"));
        Assert.Equal(new[] { true, true, false, false, false, false, false }, Gained(panel));
    }

    [Fact]
    public void DayOneGivesExpCardThreeAndOnlyTheNextDayOnceADayCanBeSigned()
    {
        SignUpUIManager panel = OpenSignUp(1000);

        // With signDay 0 only day 1 is accepted, so days 2 and 7 change nothing: signDay stays 0
        // and no day-7 gun joins the two guns of the fresh save.
        panel.SignUp("2");
        panel.SignUp("7");
        Assert.Equal(0, LocalDataService.GetPlayerInfo().signDay);
        Assert.Equal(2, LocalDataService.GetAllDyGuns().Length);

        panel.SignUp("1");
        Assert.Equal(1, LocalDataService.GetDyExpCardByStId(3).count);

        // Once day 1 has been signed today, both the next day and a repeat of day 1 are refused,
        // leaving signDay 1, 1000 coins and a single exp card 3.
        panel.SignUp("2");
        panel.SignUp("1");
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        Assert.Equal(new[] { 1, 1000 }, new[] { info.signDay, info.coin });
        Assert.Equal(1, LocalDataService.GetAllDyExpCards().Single(c => c.st_id == 3).count);
    }

    [Fact]
    public void DayFourGivesFiveMagazinesOfGunElevenAndDaySevenTheGun()
    {
        SignUpUIManager panel = OpenSignUp(1000, 3);
        panel.SignUp("4");
        // 300 rounds is five magazines of 60 each.
        Assert.Equal(5 * 60, LocalDataService.GetDyBulletById(11).count);

        panel = OpenSignUp(1000, 6);
        panel.SignUp("7");
        DyGun gun = LocalDataService.GetLastDyGun();
        StGun st = LocalDataService.GetStGunById(11);
        Assert.Equal(new object[] { 11, 1, st.name_cn, 22f }, new object[] { gun.stgun_id, gun.level, gun.name, gun.attackdamage });
        // The new gun appears in the store list and in the weapons panel without either being
        // reopened.
        Assert.Contains(Store["grid1"].target.GetComponentsInChildren<StoreItem>(), i => i.dyGun.stgun_id == 11);
        Assert.Contains(UIManager.uiPanelDic[3].GetComponentsInChildren<WeaponItem>(), i => i.dyGun.stgun_id == 11);
        Assert.Equal(7, LocalDataService.GetPlayerInfo().signDay);
    }

    // ---- gift pack and VIP ----

    [Fact]
    public void GiftPackAddsOneToFiveOfSixMaterials()
    {
        SignUpUIManager panel = OpenSignUp(1000);
        panel.OpenSubPanel("2");
        Assert.Equal(new[] { false, true }, new[] { Shown(panel, "subpanel1"), Shown(panel, "subpanel2") });
        int listed = Store["grid2"].target.transform.childCount;

        // The pack costs all 1000 coins, and each of the six materials gets between 1 and 5. Six
        // new store rows appear, and the compose panel's grid 5 gets exactly one item.
        panel.BuyGift();

        Assert.Equal(0, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal("0", Text(UIManager.currentCommonPanel, "coin"));
        Assert.All(new[] { 3, 6, 9, 12, 15, 99 }, id => Assert.InRange(LocalDataService.GetDyMaterialByStId(id).num, 1, 5));
        Assert.Equal(listed + 6, Store["grid2"].target.transform.childCount);
        Assert.Single(Compose["materialGrid5"].target.GetComponentsInChildren<MaterialListItem>());
    }

    [Fact]
    public void VipGivesThirtyDaysAndDiamondsOnceAndItsRewardOnceADay()
    {
        SignUpUIManager panel = OpenSignUp(16000);
        Assert.Equal(new[] { true, false, false }, new[] { "buyvip", "gainvip", "gainedvip" }.Select(k => Shown(panel, k)));

        // The second BuyVIP is refused. Coins drop by 8000 only once, to 8000, and diamonds rise
        // by 300, from the fresh save's 10 to 310.
        panel.BuyVIP();
        panel.BuyVIP();

        PlayerInfo info = LocalDataService.GetPlayerInfo();
        Assert.Equal(new[] { 8000, 30, 310 }, new[] { info.coin, info.vipleftday, info.diamond });
        Assert.Equal("30", Text(panel, "vipleftday"));
        Assert.Equal(new[] { false, true }, new[] { Shown(panel, "buyvip"), Shown(panel, "gainvip") });

        // The daily reward pays 30 diamonds once: 310 becomes 340, and the second call changes
        // nothing.
        panel.GainVIPReward();
        panel.GainVIPReward();

        info = LocalDataService.GetPlayerInfo();
        Assert.Equal(340, info.diamond);
        Assert.True(info.vipRewardGained);
        Assert.Equal(new[] { false, true }, new[] { Shown(panel, "gainvip"), Shown(panel, "gainedvip") });
    }

    [Fact]
    public void GiftAndVipWithTooFewCoinsShowAMessageAndChangeNothing()
    {
        SignUpUIManager panel = OpenSignUp(999);

        panel.BuyGift();
        Assert.Equal("金币不足!", Text(MessageBoxCtrl.instance, "messagelb"));
        // The box is closed and a frame stepped before the second purchase, so the text read after
        // BuyVIP comes from its own message.
        MessageBoxCtrl.instance.OkButton();
        Host.Step();
        panel.BuyVIP();
        Assert.Equal("金币不足!", Text(MessageBoxCtrl.instance, "messagelb"));

        PlayerInfo info = LocalDataService.GetPlayerInfo();
        Assert.Equal(new[] { 999, 0, 10 }, new[] { info.coin, info.vipleftday, info.diamond });
        Assert.Null(LocalDataService.GetDyMaterialByStId(3));
        Assert.True(Shown(panel, "buyvip"));
    }

    [Fact]
    public void NewDayAfterAFullWeekOpensTheSignInAtDayOne()
    {
        TestHost.FreshSave();
        System.DateTime yesterday = System.DateTime.Now.AddDays(-1);
        // The last login was yesterday, with a full week signed and 10 VIP days whose reward was
        // already taken; Hub() then runs the new day on this profile.
        Profile(p => { (p.lastLoginDay, p.lastLoginYear) = (yesterday.DayOfYear, yesterday.Year); (p.signDay, p.isSignUped, p.vipleftday, p.vipRewardGained) = (7, true, 10, true); });
        Hub();

        SignUpUIManager panel = Open<SignUpUIManager>(7);
        // Today's reset shows: a new week, and the VIP's days less one with its reward to take.
        Assert.Equal(new bool[7], Gained(panel));
        Assert.True(Shown(panel, "day1gain") && Shown(panel, "gainvip"));
        // 10 VIP days less one for the new day gives 9.
        Assert.Equal("9", Text(panel, "vipleftday"));

        panel.SignUp("1");
        Assert.Equal(new[] { true, false, false, false, false, false, false }, Gained(panel));
        Assert.Equal(1, LocalDataService.GetDyExpCardByStId(3).count);
    }
}
