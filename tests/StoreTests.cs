/*
 * Opens the store panel over menus built by MenuFixture and reads its tab grids through Items,
 * where tab 1 picks the gun grid and tab 2 the material grid. The first test checks the listing
 * and that the selection detail follows the active tab. The second uses up materials in the
 * compose panel and then checks the store list.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MenuFixture;

public class StoreTests
{
    static StoreItem[] Items(int tab)
    {
        return Store["grid" + tab].target.GetComponentsInChildren<StoreItem>();
    }

    [Fact]
    public void StoreListsOwnedGunsAndMaterialsAndShowsTheSelectedOne()
    {
        // The save has 1000 coins and two owned materials, id 1 with 3 and id 95 with 2; the fresh
        // save's two guns fill tab 1.
        OpenMenu(1000, (1, 3), (95, 2));
        Open<StoreUIManager>(6);

        Assert.Equal(new[] { "手枪1型", "冲锋枪2型" }, Items(1).Select(i => Text(i, "name")));
        Store.SelectStoreListType("2");
        Assert.Equal(new[] { "3", "2" }, Items(2).Select(i => i.num.text));

        Host.Send(Items(2)[0].gameObject, "Select");
        Assert.Equal(new[] { "便携瞄准镜", "优秀", "瞄准镜" }, new[] { "name", "quality", "type" }.Select(k => Text(Store, k)));
        Assert.Equal(UIManager.LabelQualityColorList[1], TestHost.Widget<UILabel>(Store, "qualitycolor").color);
        Assert.Equal("WeaponPart_1", TestHost.Widget<UISprite>(Store, "icon").spriteName);

        // Switching to guns clears the detail, and switching back to materials restores the
        // material chosen before.
        Store.SelectStoreListType("1");
        Assert.Equal("", Text(Store, "name"));
        Host.Send(Items(1)[1].gameObject, "Select");
        Assert.Equal(new[] { "冲锋枪2型", "普通", "冲锋枪" }, new[] { "name", "quality", "type" }.Select(k => Text(Store, k)));
        Assert.Equal("weapon2", TestHost.Widget<UISprite>(Store, "icon").spriteName);

        Store.SelectStoreListType("2");
        Assert.Equal("便携瞄准镜", Text(Store, "name"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AMaterialUsedUpLeavesTheStoreList()
    {
        int[] parts = { 1, 4, 7, 10, 13 };
        OpenMenu(1000, parts.Select(id => (id, id == 1 ? 1 : 2)).ToArray());
        Open<ComposeUIManager>(5);
        foreach (int id in parts)
        {
            PutInSlot(id);
        }

        // Composing uses one of each part, so id 1 drops to zero and leaves the list, and every
        // other part keeps 1.
        Host.Send(RunCompose(6).gameObject, "Close");
        Open<StoreUIManager>(6).SelectStoreListType("2");

        Assert.DoesNotContain(Items(2), i => i.stMaterial.id == 1);
        Assert.All(Items(2), i => Assert.Equal("1", i.num.text));
        Assert.Empty(Host.Errors);
    }
}
