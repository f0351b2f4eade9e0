using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ItemsInventoryStatusTests
{
    private readonly ITestOutputHelper o;
    public ItemsInventoryStatusTests(ITestOutputHelper o) { this.o = o; }

    static GameManager G { get { return GameManager.Instance; } }

    // an item of the table held up in the item panel, as a pickup leaves it
    static ItemInfo Held(string file, bool wild = false)
    {
        Transform t = G.itemManager.SpawnItem(file, G.player.position, false, false, wild);
        G.closestItem = t;
        G.curState = GameManager.GameState.interacting;
        return t.GetComponent<ItemInfo>();
    }

    [Fact]
    public void Explore()
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();
        Play.Run("click Button start", "wait 5");
        o.WriteLine("boot " + sw.ElapsedMilliseconds);
        sw.Restart();
        Play.More("wait 20");
        o.WriteLine("20s " + sw.ElapsedMilliseconds);
        foreach (Transform c in G.cMan.cameras) o.WriteLine("cam " + c.position);
        o.WriteLine("trash " + TrashManager.Instance.trashCount);
    }
}
