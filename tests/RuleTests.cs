using UnityEngine;
using Xunit;

// Rules of the first commit that run without a scene.
public class RuleTests
{
    [Fact]
    public void ClampAngleWrapsPastAFullTurnBeforeClamping()
    {
        Assert.Equal(-10f, MouseLook.ClampAngle(-370f, -60f, 60f));
        Assert.Equal(10f, MouseLook.ClampAngle(370f, -60f, 60f));
        Assert.Equal(60f, MouseLook.ClampAngle(100f, -60f, 60f));
        Assert.Equal(-60f, MouseLook.ClampAngle(-300f, -60f, 60f));
    }

    [Fact]
    public void PaycheckAfterThePayOfTheDayPaysNothingAndKeepsTheCount()
    {
        GameManager g = new GameObject("gm").AddComponent<GameManager>();
        g.trashBurnedNum = 4;
        g.trashBurnedToday = 12f;
        float credits = g.municipalCredits;
        Assert.Equal("You have already been paid today", g.Paycheck());
        Assert.Equal("4", g.Paycheck2());
        Assert.Equal(4, g.trashBurnedNum);
        Assert.Equal(12f, g.trashBurnedToday);
        Assert.Equal(credits, g.municipalCredits);
    }
}
