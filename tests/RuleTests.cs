using UnityEngine;
using Xunit;

// Rules of the game that run without a scene.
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
}
