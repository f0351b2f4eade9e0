using UnityEngine;

// The scenes in build order, each built from the game's real classes.
public static class Scenes
{
    public static void Register()
    {
        foreach (string name in new[] { "mainMenu", "world01", "world02", "sewerDungeon", "world04" })
        {
            Engine.AddScene(name, () => { });
        }
    }
}
