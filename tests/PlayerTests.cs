using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlayerTests
{
    readonly ITestOutputHelper o;
    public PlayerTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void LevelStarts()
    {
        Level level = LevelFixture.Start(1, new LevelSetup { Markers = r => LevelFixture.Marker(r, "EnemyRoot/Enemy1_1_1").transform.position = new Vector3(3f, 0f, 0f) });
        Host.RunFor(2f);
        o.WriteLine("pos " + level.Player.transform.position + " state " + level.Manager.GameState + " t " + Time.time + " start " + level.Manager.StartTime);
        o.WriteLine("hud " + level.Label("primaryBulletCount") + "/" + level.Label("primaryMaxBulletCount") + " " + level.Label("assistantBulletCount") + "/" + level.Label("assistantMaxBulletCount") + " " + level.Label("mission3num") + " " + level.Label("mission2num"));
        o.WriteLine("ground " + level.Player.m_ColliderButtom + " L " + level.Player.m_ColliderLeft + " R " + level.Player.m_ColliderRight + " role " + level.Player.roleState + " block " + level.Player.inputBlock);
        o.WriteLine("enemies " + level.Manager.enemies.Count + " " + string.Join(",", level.Manager.enemies.Select(e => e.name + e.transform.position + e.Data.Hp)));
        foreach (var e in Host.Errors) o.WriteLine(e.ToString());
        Assert.Empty(Host.Errors);
    }
}
