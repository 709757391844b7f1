/*
 * Checks the save layer against a fresh save in each test. TestHost.FreshSave returns the save
 * folder; rows are then written and read back through LocalDataService, the DAO is given
 * quote-laden ids and empty arrays, and ValueTool turns loosely typed row values into fields. The
 * tests also check which database file a call creates, and that decimals come back intact under a
 * culture that uses a decimal comma.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Issue 5: the two local databases, made from the shipped scripts, read and written through
/// LocalDataService and LocalDataDAO.
/// </summary>
public class DataTests
{
    [Fact]
    public void ProfileIsReadAndWrittenBack()
    {
        string dir = TestHost.FreshSave();

        PlayerInfo info = LocalDataService.GetPlayerInfo();
        // A fresh profile starts at day 0, without the gift and with music on.
        Assert.Equal(0, info.lastLoginDay);
        Assert.False(info.gift);
        Assert.True(info.music);

        info.gift = true;
        info.music = false;
        info.coin = 1234;
        // The apostrophe must survive the write and the read unchanged.
        info.teamname = "O'Neil";
        LocalDataService.UpdatePlayerInfo(info);

        PlayerInfo read = LocalDataService.GetPlayerInfo();
        Assert.True(read.gift);
        Assert.False(read.music);
        Assert.Equal(1234, read.coin);
        Assert.Equal("O'Neil", read.teamname);
        Assert.True(File.Exists(Path.Combine(dir, "dynamic_db.sqlite")));
    }

    [Fact]
    public void RowIsInsertedReadByStIdUpdatedAndDeleted()
    {
        TestHost.FreshSave();

        LocalDataService.InsertDyMaterial(new DyMaterial { st_id = 3, num = 2 });
        DyMaterial material = LocalDataService.GetDyMaterialByStId(3);
        Assert.Equal(2, material.num);

        material.num = 5;
        LocalDataService.UpdateDyMaterial(material);
        Assert.Equal(5, LocalDataService.GetDyMaterialByStId(3).num);

        LocalDataService.DeleteDyMaterial(material);
        Assert.Null(LocalDataService.GetDyMaterialByStId(3));
    }

    [Fact]
    public void StaticReadsComeFromTheStaticDatabase()
    {
        string dir = TestHost.FreshSave();

        Assert.Equal(11, LocalDataService.GetStGunById(11).id);
        Assert.All(LocalDataService.GetStGunsByType(3), gun => Assert.Equal(3, gun.gun));
        for (int quality = 2; quality <= 5; quality++)
        {
            List<StGun> guns = LocalDataService.GetStGunsByQuality(quality);
            Assert.NotEmpty(guns);
            Assert.All(guns, gun => Assert.Equal(quality, gun.quality));
        }
        Assert.Equal(Game_Type_Enum.Normal, LocalDataService.GetStMapById(1).gameType);
        // Chapter 1 holds maps 1 to 8, returned in id order.
        Assert.Equal(Enumerable.Range(1, 8), LocalDataDAO.GetDyMapsByChapterId<StMap>(1).Select(map => map.id));

        Assert.True(File.Exists(Path.Combine(dir, "static_db.sqlite")));
        // Reading static data alone opens only the static database; the dynamic file is not
        // created.
        Assert.False(File.Exists(Path.Combine(dir, "dynamic_db.sqlite")));
    }

    [Fact]
    public void DaoEscapesQuotesWritesNothingForEmptyArraysAndGivesNullForMissingRows()
    {
        TestHost.FreshSave();

        // The quote-laden id finds no row, so it is matched as a literal id and not run as part of
        // the query.
        Assert.Null(LocalDataDAO.GetObjectInfoById<StGun>("1' or '1'='1"));

        // Empty arrays write nothing and throw nothing.
        LocalDataDAO.InsertObjects(new DyMaterial[0]);
        LocalDataDAO.UpdateObjectsById(new DyMaterial[0]);
        LocalDataDAO.DeleteObjectsById(new DyMaterial[0]);
        Assert.Empty(LocalDataService.GetAllDyMaterials());

        Assert.Null(LocalDataService.GetStGunById(999));
        // A row that was never inserted reads as null.
        Assert.Null(LocalDataService.GetDyExpCardByStId(3));
    }

    [Fact]
    public void RowValuesTurnIntoThePropertyTypes()
    {
        var row = new Dictionary<string, object>
        {
            { "id", 1L }, { "coin", "25" }, { "music", "True" }, { "fog", 0.0 }, { "gift", 1L }, { "teamname", null }
        };
        // Mixed raw types convert: 1L and "True" both become true, 0.0 becomes false, "25" becomes
        // 25, and null stays null.
        PlayerInfo info = ValueTool.PraseLocalToClass<PlayerInfo>(row);
        Assert.Equal(25, info.coin);
        Assert.True(info.music);
        Assert.False(info.fog);
        Assert.True(info.gift);
        Assert.Null(info.teamname);

        // An enum reads from its name or from its number (1L gives Large), and a double narrows to
        // float.
        StEnemy[] enemies = ValueTool.PraseLocalToClass<StEnemy[]>(new[]
        {
            new Dictionary<string, object> { { "enemyDropType", "Large" }, { "attackdamage", 2.5 } },
            new Dictionary<string, object> { { "enemyDropType", 1L } },
        });
        Assert.Equal(Enemy_Drop_Type.Large, enemies[0].enemyDropType);
        Assert.Equal(2.5f, enemies[0].attackdamage);
        Assert.Equal(Enemy_Drop_Type.Large, enemies[1].enemyDropType);
    }

    [Fact]
    public void DecimalsWrittenUnderADecimalCommaCultureReadBackTheSame()
    {
        TestHost.FreshSave();
        // The value is written and read back under a culture with a decimal comma, and must still
        // come back as 18.72.
        TestHost.InCommaCulture(() =>
        {
            DyGun gun = LocalDataService.GetDyGunById(1);
            gun.attackdamage = 18.72f;
            LocalDataService.UpdateDyGun(gun);
            Assert.Equal(18.72f, LocalDataService.GetDyGunById(1).attackdamage);
        });
    }
}
