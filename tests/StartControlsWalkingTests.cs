/*
 * Plays the menu start, controls and movement through Play's script lines, and checks
 * GameManager.Instance, the camera manager, the cursor and the player's transform. Each test opens
 * with Play.Run on a fresh boot and goes on with Play.More. Some tests set fields, screen size or
 * Input keys directly and then let frames run, and the head-bob check steps Engine.RunFrame itself
 * to sample each frame. Near compares positions within a tolerance, and Zone adds trigger boxes so
 * district and gate rules can be tested without the city's own zones.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// Start (new game, continue, back to the menu), controls, walking.
public class StartControlsWalkingTests
{
    /// <summary>
    /// Looks up the singleton on each use, so it follows the instance current after every Play.Run.
    /// </summary>
    static GameManager G { get { return GameManager.Instance; } }

    static void Near(Vector3 expected, Vector3 actual, float within = 0.05f)
    {
        // The distance must be strictly below the tolerance. The message prints both vectors when
        // it fails.
        Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", got " + actual);
    }

    // a zone of the given tag under the player's feet, as the scene's zones are built
    static void Zone(string name, string tag, Vector3 at, float size)
    {
        // The object's name carries the zone's data. A district named "4Fish Row" is read back as
        // number 4 and name "Fish Row".
        GameObject go = new GameObject(name, typeof(BoxCollider));
        go.layer = LayerMask.NameToLayer("PlayerTrigger");
        go.tag = tag;
        go.GetComponent<BoxCollider>().isTrigger = true;
        go.transform.position = at;
        // A BoxCollider's default size is 1, so this scale gives a cube of side size centred on
        // at.
        go.transform.localScale = Vector3.one * size;
    }

    [Fact]
    public void StartButtonBeginsTheIntroInTheCity()
    {
        // Play.Run returns whatever the show line printed, starting from the menu scene.
        Assert.Contains("scene 0 mainMenu", Play.Run("show"));
        string o = Play.More("click Button start", "wait 1", "show");
        Assert.Contains("scene 1 world01", o);
        Assert.Contains("intro card", o);
        Assert.True(G.intro);
        // Time starts at 0.4, which show prints as "time 0.400".
        Assert.Equal(0.4f, G.timeNum);
        Assert.Equal("Walk with W A S D. Press E next to trash to pick it up.", G.status);
        Assert.Equal(GameManager.GameState.walking, G.curState);
        Assert.InRange(G.municipalCredits, 80f, 110f);
        // the card holds the player, then lets go
        Play.More("hold W 1");
        // During the card, a second of W leaves the player within 0.2 of the spawn. After 3 more
        // seconds the card has gone and W moves the player more than 2 units.
        Near(Scenes.CitySpawn, G.player.position, 0.2f);
        Play.More("wait 3");
        Assert.False(G.cMan.introCard);
        Play.More("hold W 1");
        Assert.True(Vector3.Distance(Scenes.CitySpawn, G.player.position) > 2f);
    }

    [Fact]
    public void BackToTheMenuResetsTheRunSoTheNextStartsLikeTheFirst()
    {
        Play.Run("click Button start", "wait 5", "hold W 1", "press E", "click keepButton");
        Assert.Single(G.invItems);
        // Puts the run into non-start values, so the menu's reset can be seen in every field.
        G.weekDay = 3;
        G.intro = false;
        G.introStage = -10;
        SceneManager.LoadScene("mainMenu");
        Play.More("wait 0.1");
        Assert.Equal(GameManager.GameState.mainMenu, G.curState);
        Assert.Equal("Button start", EventSystem.current.currentSelectedGameObject.name);
        Assert.True(G.intro);
        Assert.Equal(0, G.introStage);
        Assert.Empty(G.invItems);
        // The week is reset to day 6, which show prints as "day 6 (AGGRADAY)".
        Assert.Equal(6, G.weekDay);
        Assert.InRange(G.municipalCredits, 80f, 110f);
        string o = Play.More("click Button start", "wait 1", "show");
        Assert.Contains("scene 1 world01", o);
        Assert.Contains("day 6 (AGGRADAY) time 0.400, intro card", o);
    }

    [Fact]
    public void KeyboardMouseAndGamepadBindingsDriveTheGame()
    {
        // The first mouse line runs before yaw is read, so only the 10-unit move is measured. That
        // move gives 13.32°, or 1.332° per unit.
        Play.Run("click Button start", "wait 5", "mouse 1 0");
        float yaw = G.cMan.tarRot.y;
        Play.More("mouse 10 0");
        Assert.Equal(yaw + 13.32f, G.cMan.tarRot.y, 2);
        Play.More("press P");
        Assert.True(G.paused);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Play.More("press Escape");
        Assert.False(G.paused);
        // After unpausing, a click locks the cursor again.
        Play.More("wait 0.1", "press Mouse0");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Vector3 p = G.player.position;
        Play.More("pad LeftStickUp 1 1");
        Assert.True(Vector3.Distance(p, G.player.position) > 2f);
        // Action4 toggles the inventory both ways, Command pauses and Action2 unpauses.
        Play.More("pad Action4 1 0.1");
        Assert.Equal(GameManager.GameState.inventoryScreen, G.curState);
        Play.More("pad Action4 1 0.1");
        Assert.Equal(GameManager.GameState.walking, G.curState);
        Play.More("pad Command 1 0.1");
        Assert.True(G.paused);
        Play.More("pad Action2 1 0.1");
        Assert.False(G.paused);
    }

    [Fact]
    public void GamepadPastTheDeadZoneFreesTheCursorAndTheMouseTakesItBack()
    {
        Play.Run("click Button start", "wait 5", "mouse 1 0");
        Assert.False(G.usingGamepad);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        // The dead zone lies between 0.08 and 0.09. At 0.08 the mouse stays in charge and the hint
        // remains, while at 0.09 the gamepad takes over.
        Play.More("pad RightStickLeft 0.08 0.1");
        Assert.False(G.usingGamepad);
        Assert.NotNull(Object.FindObjectOfType<TutorialHUD>());
        Play.More("pad RightStickLeft 0.09 0.1");
        Assert.True(G.usingGamepad);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(Cursor.visible);
        // the hint goes at once on a gamepad
        Assert.Null(Object.FindObjectOfType<TutorialHUD>());
        // The mouse must also pass 0.08 to take control back, and doing so relocks the cursor.
        Play.More("mouse 0.08 0");
        Assert.True(G.usingGamepad);
        Play.More("mouse 0.09 0");
        Assert.False(G.usingGamepad);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // In the inventory the cursor stays free and visible even after mouse input.
        Play.More("press Tab", "pad Action1 1 0.1", "mouse 1 0");
        Assert.Equal(GameManager.GameState.inventoryScreen, G.curState);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void TutorialHintHidesAfterSixSecondsOfWInAll()
    {
        // The hint counts total W time rather than one press: 3 s plus 2.9 s, with a 1 s gap, is
        // 5.9 s and keeps it, and 0.2 s more makes 6.1 s and hides it.
        Play.Run("click Button start", "wait 5", "hold W 3", "wait 1", "hold W 2.9");
        Assert.NotNull(Object.FindObjectOfType<TutorialHUD>());
        Play.More("hold W 0.2");
        Assert.Null(Object.FindObjectOfType<TutorialHUD>());
    }

    [Fact]
    public void WalkingMovesOverTheGroundWithJumpBobSkullAndCameraFollowing()
    {
        string o = Play.Run("click Button start", "wait 5", "hold W 2", "show");
        Vector3 p = G.player.position;
        Assert.True(Vector3.Distance(Scenes.CitySpawn, p) > 4f);
        // off the walkway (top 0.1) onto the ground (top 0)
        Assert.Equal(0f, p.y, 3);
        Assert.Contains("Pink Market", o);
        // The camera faces within 3° of the player's yaw and stays 4 to 12 units away, and the
        // skull stays within 1.5 of its target.
        Assert.True(Mathf.Abs(Mathf.DeltaAngle(G.cMan.cameras[0].eulerAngles.y, G.player.eulerAngles.y)) < 3f);
        Assert.InRange(Vector3.Distance(G.cMan.cameras[0].position, p), 4f, 12f);
        Assert.True(Vector3.Distance(G.playerScript.skull.position, G.playerScript.skullTarget.position) < 1.5f);
        // A jump lifts the sprite above 0.02, and a second later it is back at 0.
        Play.More("press Space", "wait 0.1");
        Assert.True(G.playerScript.sprite.localPosition.y > 0.02f);
        Play.More("wait 1");
        Assert.Equal(0f, G.playerScript.sprite.localPosition.y, 3);
        // up onto the bridge's walkway
        G.player.position = new Vector3(-20f, 0f, 20f);
        Play.More("wait 0.1");
        // On the bridge the player stands at 0.6.
        Assert.Equal(0.6f, G.player.position.y, 3);
        // the head bobs while a key is held and settles when let go
        Transform view = G.cMan.fpTarget;
        // The key is held through 30 manual frames, so fpTarget's height can be sampled on each
        // one. The bob must swing below 0.56 and above 0.64 around 0.6, and one frame after
        // release it is back at 0.6.
        Input.SetKey(KeyCode.D, true);
        float low = 1f, high = 0f;
        for (int i = 0; i < 30; i++)
        {
            Engine.RunFrame(Host.Step);
            low = Mathf.Min(low, view.localPosition.y);
            high = Mathf.Max(high, view.localPosition.y);
        }
        Input.SetKey(KeyCode.D, false);
        Engine.RunFrame(Host.Step);
        Assert.True(low < 0.56f && high > 0.64f, low + " " + high);
        Assert.Equal(0.6f, view.localPosition.y, 3);
    }

    [Fact]
    public void EdgeWrapSwapsTheCoordinatesAndTurnsPlayerCameraLookAndWorldTogether()
    {
        Play.Run("click Button start", "wait 5");
        float yaw = G.cMan.yRotation, tar = G.cMan.tarRot.y;
        // Crossing x = 60 swaps the axes: (60.2, 0, 7) becomes (7, 0, 60) with a +90° turn.
        // Crossing z = 60 turns back, so (-5, 0, 60.2) becomes (60, 0, -5) at 0°.
        G.player.position = new Vector3(60.2f, 0f, 7f);
        Play.More("wait 0.02");
        Near(new Vector3(7f, 0f, 60f), G.player.position);
        Assert.Equal(90f, G.player.eulerAngles.y, 1);
        Assert.Equal(90f, G.rotateWithPlayer.eulerAngles.y, 1);
        Assert.Equal(90f, G.player.GetComponent<MouseLook>().xRotOffset);
        Assert.Equal(tar + 90f, G.cMan.tarRot.y);
        // tarRot jumps by exactly 90, while yRotation only has to exceed the old yaw plus 80.
        Assert.True(G.cMan.yRotation > yaw + 80f);
        // the +z edge mirrors it, turning back
        G.player.position = new Vector3(-5f, 0f, 60.2f);
        Play.More("wait 0.02");
        Near(new Vector3(60f, 0f, -5f), G.player.position);
        Assert.Equal(0f, G.player.eulerAngles.y, 1);
        Assert.Equal(0f, G.rotateWithPlayer.eulerAngles.y, 1);
        Assert.Equal(0f, G.player.GetComponent<MouseLook>().xRotOffset);
        Assert.Equal(tar, G.cMan.tarRot.y);
    }

    [Fact]
    public void DistrictsParseTheirNameAndNumberTheLowestGateWinsAndTheShrineIsALuckZone()
    {
        string o = Play.Run("click Button start", "wait 5", "show");
        Assert.Contains("Pink Market", o);
        Assert.Equal(2, G.districtNum);
        // a smaller district inside the market wins
        Zone("4Fish Row", "districtZone", G.player.position, 5f);
        Play.More("wait 0.1");
        Assert.Equal("Fish Row", G.districtName);
        Assert.Equal(4, G.districtNum);
        Assert.Contains("Fish Row", G.areasExplored);
        // leaving every district clears it
        G.player.position = new Vector3(-8f, 0f, -8f);
        o = Play.More("wait 0.1", "show");
        // Outside every district the name is empty and the number is -1, which leaves the HUD's
        // last field blank.
        Assert.Equal("", G.districtName);
        Assert.Equal(-1, G.districtNum);
        Assert.Contains("HUD: MC.87.5 | BACKPACK press tab | \n", o.Replace("\r", ""));
        G.player.position = new Vector3(0f, 0f, -20f);
        // Both gate zones overlap the player, and the lower one wins: "7" alone reads 3, adding
        // "1" gives 1, and weekDay 8 turns that into 10.
        Zone("7", "gateZone", G.player.position, 2f);
        Play.More("wait 0.1");
        Assert.Equal(3, G.gateZone);
        Zone("1", "gateZone", G.player.position, 2f);
        Play.More("wait 0.1");
        Assert.Equal(1, G.gateZone);
        G.weekDay = 8;
        Play.More("wait 0.1");
        Assert.Equal(10, G.gateZone);
        // This spot is the shrine, where the player counts as inside a luck zone.
        G.player.position = new Vector3(-10f, 0f, 30f);
        Play.More("wait 0.1");
        Assert.True(G.playerScript.luckZone);
    }

    [Fact]
    public void DoorZoneChangesTheSceneAfterThreeTenthsOfASecondInsideAndLookIsFirstPersonThere()
    {
        Play.Run("click Button start", "wait 5");
        Vector3 door = new Vector3(30f, 0f, -35f);
        // The timer restarts on leaving. Two 0.25 s stays split by a step outside do not change
        // the scene, and 0.35 s inside without a break does.
        G.player.position = door;
        Play.More("wait 0.25");
        G.player.position = door + new Vector3(5f, 0f, 0f);
        Play.More("wait 0.1");
        G.player.position = door;
        Play.More("wait 0.25");
        Assert.False(G.changingScenes);
        Play.More("wait 0.1");
        Assert.True(G.changingScenes);
        Assert.True(G.firstPerson);
        Play.More("wait 1");
        Assert.Equal("sewerDungeon", Application.loadedLevelName);
        // In first person, two 5-unit moves turn the player to 20°, about 2° per unit, and the
        // upward move pitches the view to between 340° and 355°.
        Play.More("mouse 5 0", "mouse 5 0", "mouse 0 5", "wait 0.5");
        Assert.Equal(20f, G.player.eulerAngles.y, 1);
        Assert.InRange(G.cMan.fpTarget.localEulerAngles.x, 340f, 355f);
        // after a cinematic the look follows as fast as before it
        G.cinematic = true;
        Play.More("wait 0.1");
        G.cinematic = false;
        Play.More("mouse 0 5", "wait 0.5");
        // The same move after a cinematic lands in the tighter band of 340° to 342°.
        Assert.InRange(G.cMan.fpTarget.localEulerAngles.x, 340f, 342f);
        Vector3 p = G.player.position;
        Play.More("hold W 1");
        Vector3 step = G.player.position - p;
        // One second of W moves along the 20° facing, checked to whole degrees.
        Assert.Equal(20f, Mathf.Atan2(step.x, step.z) * Mathf.Rad2Deg, 0);
    }
}
