using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchJ5
{
    private readonly ITestOutputHelper o;
    public ScratchJ5(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Drop()
    {
        Play.Run("click Button start", "wait 5", "press E");
        GameManager g = GameManager.Instance;
        Transform b = g.closestItem;
        o.WriteLine("held " + b.position + " layer " + b.gameObject.layer + " wall " + g.playerScript.wallCheck.position);
        Play.More("click dropButton");
        o.WriteLine("dropped " + b.position + " layer " + b.gameObject.layer + " state " + g.curState + " player " + g.player.position);
        o.WriteLine(Play.More("wait 1", "press E", "show"));
    }
}
