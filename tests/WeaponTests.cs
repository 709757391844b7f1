/*
 * Exercises the weapons panel over a menu built from a fresh save, whose role holds stock gun 1 in
 * slot 1 and gun 2 in slot 2. Item finds a gun's row in the grid named after its StGun's gun
 * field, and Card finds an exp card's row. Each test selects rows and calls the panel's equip,
 * upgrade or ammo methods. It then compares the save, the panel labels, the common coin label and,
 * for equipping, the equipment panel's character. The upgrade tests use Host.RunUntil so the held
 * button can fire on its cooldown.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuFixture;

/// <summary>
/// Issue 10: the weapons panel: list and equip, upgrade with exp cards, ammo.
/// </summary>
public class WeaponTests
{
    static WeaponItem Item(WeaponUIManager panel, int stGunId)
    {
        StGun st = LocalDataService.GetStGunById(stGunId);
        // Single throws unless exactly one row in that type's grid has this stock id, so each
        // owned gun must be listed once.
        return Items<WeaponItem>(panel, "weaponGrid" + st.gun).Single(i => i.stGun.id == stGunId);
    }

    static ExpCardItem Card(WeaponUIManager panel, int stId)
    {
        return Items<ExpCardItem>(panel, "expgrid").Single(c => c.stExpCard.id == stId);
    }

    // ---- list and equip ----

    [Fact]
    public void PanelListsTheGunsAndEquippingWritesTheRoleAndArmsTheCharacter()
    {
        TestHost.FreshSave();
        DyGun smg = OwnGun(6);
        Hub();
        EquipmentUIManager equipment = Open<EquipmentUIManager>(4);
        WeaponUIManager panel = Open<WeaponUIManager>(3);

        // Guns 2 and 6 share type 3, so grid 3 holds two rows and grid 1 holds the pistol.
        Assert.Equal(new[] { 1, 0, 2, 0, 0, 0 }, Enumerable.Range(1, 6).Select(g => Items<WeaponItem>(panel, "weaponGrid" + g).Length));
        Assert.True(Shown(Item(panel, 1), "bag1"));
        Assert.True(Shown(Item(panel, 2), "bag2"));
        Assert.False(Shown(Item(panel, 6), "bag1") || Shown(Item(panel, 6), "bag2"));
        Assert.Equal(new[] { "手枪1型", "30", "1级", "手枪", "普通", "库存:无限", "2000" },
            new[] { "name", "atk", "level", "type", "quality", "bulletcount", "bulletprice" }.Select(k => Text(panel, "weapon1" + k)));
        Assert.Equal(new[] { "冲锋枪2型", "60", "库存:9999" }, new[] { "name", "bullet", "bulletcount" }.Select(k => Text(panel, "weapon2" + k)));
        Assert.Equal(UIManager.LabelQualityColorList[0], TestHost.Widget<UISprite>(panel, "weapon1qualitycolor").color);

        Item(panel, 6).Select();
        Assert.True(Shown(Item(panel, 6), "select"));
        // The deltas compare the selected gun's attack of 18 with each slot. Slot 1's 30 gives
        // -12, and +3 means the gun in slot 2 has 15. Losses and gains carry different color tags,
        // and the bullet delta stays empty.
        Assert.Equal("[FF4D4EFF](-12)[-]", Text(panel, "weapon1atkdelta"));
        Assert.Equal("[70FF4DFF](+3)[-]", Text(panel, "weapon2atkdelta"));
        Assert.Equal("", Text(panel, "weapon2bulletdelta"));

        panel.EquipWeapon("1");
        Host.Step();

        Assert.Equal(new[] { smg.id, 2 }, new[] { LocalDataService.GetDyRoleByStId(1).primarygun_id, LocalDataService.GetDyRoleByStId(1).assistantgun_id });
        Assert.Equal(new[] { "冲锋枪6型", "18", "库存:0", "100" }, new[] { "name", "atk", "bulletcount", "bulletprice" }.Select(k => Text(panel, "weapon1" + k)));
        Assert.True(Shown(Item(panel, 6), "bag1"));
        Assert.False(Shown(Item(panel, 1), "bag1"));
        // Where(g => g) drops children that Unity already treats as destroyed, so only the live
        // clone of weapon 6 may remain under slot 1.
        Assert.Equal(new[] { "Weapon6(Clone)" }, Enumerable.Range(0, panel["weapon1"].target.transform.childCount)
            .Select(i => panel["weapon1"].target.transform.GetChild(i).gameObject).Where(g => g).Select(g => g.name));
        Assert.Equal(smg.id, TestHost.Get<DyRole>(equipment, "curDyRole").primarygun_id);
        UIPlayerCtrl character = equipment["character"].target.transform.GetChild(0).GetComponent<UIPlayerCtrl>();
        // Of the character's 16 weapon models only weapon6 may be active, and the animator's
        // idletype must be 3.
        Assert.Equal(new[] { "weapon6" }, Enumerable.Range(0, 16).Select(i => character.weapons.GetChild(i).gameObject)
            .Where(g => g.activeSelf).Select(g => g.name));
        Assert.Equal(3, Host.GetAnimatorParameter(character.animator, "idletype"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheGunInTheOtherSlotIsRefused()
    {
        OpenMenu(1000);
        WeaponUIManager panel = Open<WeaponUIManager>(3);

        Item(panel, 2).Select();
        // Gun 2 already sits in slot 2, so its slot-2 button is hidden, and equipping it into slot
        // 1 is refused with a message that leaves the role at 1 and 2.
        Assert.False(Shown(panel, "weapon2btn"));
        panel.EquipWeapon("1");

        Assert.Equal("当前武器已装备!", Message());
        DyRole role = LocalDataService.GetDyRoleByStId(1);
        Assert.Equal(new[] { 1, 2 }, new[] { role.primarygun_id, role.assistantgun_id });
        Assert.Equal("手枪1型", Text(panel, "weapon1name"));
        Assert.True(Shown(Item(panel, 1), "bag1"));
    }

    // ---- upgrade with exp cards ----

    [Fact]
    public void HoldingUpgradeUsesTheCardEachCooldownUntilItIsGone()
    {
        TestHost.FreshSave();
        OwnExpCard(2, 2);
        Hub();
        WeaponUIManager panel = Open<WeaponUIManager>(3);
        panel.ShowUpgradeUI("1");
        Assert.Equal(new[] { "手枪1型", "1级" }, new[] { Text(panel, "weapon3name"), Text(panel, "weapon3level") });
        ExpCardItem card = Card(panel, 2);
        Assert.Equal(new[] { "8", "优秀经验卡", "2" }, new[] { card.name, Text(card, "name"), Text(card, "count") });

        card.Select();
        Assert.Equal("100", Text(panel, "upgradeprice"));
        // While the button is held, each cooldown spends one card, and card 2 adds 120 exp per
        // use. Within 3 s the first use leaves level 1 with 120 exp. By 10 s the second brings the
        // total to 240, which passes level 2 at 160 and keeps 80.
        panel.UpgradePress();
        Assert.True(Host.RunUntil(() => LocalDataService.GetDyExpCardByStId(2).count == 1, 3));
        Assert.Equal(1, LocalDataService.GetDyGunById(1).level);
        Assert.Equal(120, LocalDataService.GetDyGunById(1).exp);
        Assert.True(Host.RunUntil(() => LocalDataService.GetDyExpCardByStId(2) == null, 10));
        panel.UpgradeRelease();
        Host.Step();

        DyGun gun = LocalDataService.GetDyGunById(1);
        Assert.Equal(new[] { 2, 80 }, new[] { gun.level, gun.exp });
        Assert.InRange(gun.attackdamage, 31, 32);
        Assert.Equal(new[] { "2级", "2级", gun.attackdamage.ToString() }, new[] { Text(panel, "weapon1level"), Text(panel, "weapon3level"), Text(panel, "weapon1atk") });
        // Each use costs 100 coins, so two uses take 1000 down to 800. The used-up card's row is
        // destroyed, which clears the selection and the price.
        Assert.Equal(800, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal("800", Text(UIManager.currentCommonPanel, "coin"));
        Assert.False(card);
        Assert.Null(panel.selectedExpCard);
        Assert.Equal("0", Text(panel, "upgradeprice"));
        Assert.Null(Message());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OneCardCanRaiseTwoLevelsAndTooFewCoinsChangeNothing()
    {
        TestHost.FreshSave();
        OwnExpCard(4, 1);
        OwnExpCard(5, 1);
        Hub();
        WeaponUIManager panel = Open<WeaponUIManager>(3);
        panel.ShowUpgradeUI("2");

        Card(panel, 4).Select();
        panel.Upgrade();
        DyGun gun = LocalDataService.GetDyGunById(2);
        // Card 4 gives 480 exp for 400 coins: 160 reaches level 2, 213 more reaches level 3, and
        // 107 is left over.
        Assert.Equal(new[] { 3, 480 - 160 - 213 }, new[] { gun.level, gun.exp });
        Assert.Equal("3级", Text(panel, "weapon2level"));
        Assert.Equal(600, LocalDataService.GetPlayerInfo().coin);

        // Waiting 0.2 s lets the cooldown pass, so card 5 is refused because its price is more
        // than the 600 coins left, not because of timing.
        Host.RunFor(0.2f);
        Card(panel, 5).Select();
        panel.Upgrade();
        panel.UpgradePress();
        Host.Step();

        Assert.Equal("金币不足!", Message());
        Assert.Equal(600, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal(1, LocalDataService.GetDyExpCardByStId(5).count);
        Assert.Equal(new[] { 3, 107 }, new[] { LocalDataService.GetDyGunById(2).level, LocalDataService.GetDyGunById(2).exp });
    }

    [Fact]
    public void ALevelUpUnderADecimalCommaCultureRaisesTheGunByItsFewPercents()
    {
        // Run under a culture whose decimal separator is a comma, the same card 4 upgrade must
        // still raise gun 1 to level 3 with attack between 31 and 34.
        TestHost.InCommaCulture(() =>
        {
            TestHost.FreshSave();
            OwnExpCard(4, 1);
            Hub();
            WeaponUIManager panel = Open<WeaponUIManager>(3);
            panel.ShowUpgradeUI("1");
            Card(panel, 4).Select();
            panel.Upgrade();

            DyGun gun = LocalDataService.GetDyGunById(1);
            Assert.Equal(3, gun.level);
            Assert.InRange(gun.attackdamage, 31, 34);
        });
    }

    // ---- ammo ----

    [Fact]
    public void BuyingAmmoAddsFiveMagazinesForTheQualityPriceAndPistolsNeedNone()
    {
        TestHost.FreshSave();
        DyGun smg = OwnGun(6);
        DyRole role = LocalDataService.GetDyRoleByStId(1);
        // Gun 6 goes into slot 2 so that the panel's weapon2 labels show its ammo.
        role.assistantgun_id = smg.id;
        LocalDataService.UpdateDyRole(role);
        Hub();
        WeaponUIManager panel = Open<WeaponUIManager>(3);

        panel.BuyBullet("2");
        // Five magazines make 300 rounds, bought for gun 6's price of 100 coins.
        Assert.Equal(300, LocalDataService.GetDyBulletById(6).count);
        Assert.Equal(900, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal("库存:300", Text(panel, "weapon2bulletcount"));
        Assert.Equal("900", Text(UIManager.currentCommonPanel, "coin"));

        // The pistol's ammo is endless: its stock stays 9999, shown as unlimited, and nothing is
        // charged.
        panel.BuyBullet("1");
        Assert.Equal(900, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal(9999, LocalDataService.GetDyBulletById(1).count);
        Assert.Equal("库存:无限", Text(panel, "weapon1bulletcount"));
    }

    [Fact]
    public void AmmoTooDearForTheCoinsIsRefused()
    {
        OpenMenu(1000);
        WeaponUIManager panel = Open<WeaponUIManager>(3);

        // Gun 2's ammo costs more than the 1000 coins, so the message shows and both the coins and
        // its stock of 9999 stay unchanged.
        panel.BuyBullet("2");

        Assert.Equal("金币不足!", Message());
        Assert.Equal(1000, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal(9999, LocalDataService.GetDyBulletById(2).count);
        Assert.Equal("库存:9999", Text(panel, "weapon2bulletcount"));
    }
}
