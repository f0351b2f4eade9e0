using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Scratch_j6
{
    private readonly ITestOutputHelper o;
    public Scratch_j6(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Lotto()
    {
        Play.Run("click Button start", "wait 5");
        GameManager g = GameManager.Instance;
        NPCdialogue shrine = Host.Find<NPCdialogue>("Lotto Shrine");
        DialogueScript c = shrine.GetComponentInChildren<DialogueScript>();
        o.WriteLine("wares " + string.Join(",", c.wares) + " shop " + c.shop);
        var f = typeof(DialogueScript).GetField("warePrototypes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var l = (System.Collections.Generic.List<Transform>)f.GetValue(c);
        o.WriteLine("protos " + l.Count + " " + string.Join(",", l.Select(t => t == null ? "null" : t.name)));
        g.player.position = shrine.transform.position + new Vector3(1f, -0.5f, 0f);
        Play.More("wait 0.2", "press E", "click dialButton1");
        l = (System.Collections.Generic.List<Transform>)f.GetValue(c);
        o.WriteLine("protos " + l.Count + " " + string.Join(",", l.Select(t => t == null ? "null" : t.name)) + " curDS " + g.buyItemUI.curDS.transform.parent.name + " costs " + string.Join(",", c.curCosts));
        o.WriteLine(Play.More("show"));
    }
}
