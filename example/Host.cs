using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using InControl;
using UnityEngine;
using UnityEngine.UI;

// The engine's part: boots the scenes, runs frames at a fixed step and plays input script lines.
public static class Host
{
    public const float Step = 1f / 60f;

    public static void Boot(int seed, string saveFolder)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "layers.txt")))
        {
            string[] parts = line.Split(new[] { ' ' }, 2);
            LayerMask.layerNames[int.Parse(parts[0])] = parts[1].Trim();
        }
        Scenes.Register();
        Engine.Start();
    }

    public static void Wait(float seconds)
    {
        for (float t = 0f; t < seconds - Step / 2f; t += Step)
        {
            Engine.RunFrame(Step);
        }
    }

    public static void Hold(string keys, float seconds)
    {
        KeyCode[] codes = keys.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
        foreach (KeyCode k in codes) Input.SetKey(k, true);
        Wait(Mathf.Max(seconds, Step));
        foreach (KeyCode k in codes) Input.SetKey(k, false);
        Engine.RunFrame(Step);
    }

    public static void Pad(string control, float value, float seconds)
    {
        InputControlType c = (InputControlType)Enum.Parse(typeof(InputControlType), control, true);
        InputManager.SetControl(c, value);
        Wait(Mathf.Max(seconds, Step));
        InputManager.SetControl(c, 0f);
        Engine.RunFrame(Step);
    }

    public static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }

    public static void Run(string line, TextWriter output)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        Func<int, float> num = i => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "wait": Wait(num(1)); break;
            case "hold": Hold(w[1], num(2)); break;
            case "press": Hold(w[1], Step); break;
            case "pad": Pad(w[1], num(2), num(3)); break;
            case "mouse":
                Input.MoveMouse(num(1), num(2));
                Engine.RunFrame(Step);
                break;
            case "click":
                string name = string.Join(" ", w.Skip(1));
                Button b = Find<Button>(name);
                if (b == null || !b.interactable) output.WriteLine("no active button " + name);
                else b.onClick.Invoke();
                Engine.RunFrame(Step);
                break;
            case "set":
                Slider s = Find<Slider>(w[1]);
                Toggle t = Find<Toggle>(w[1]);
                if (s != null) s.value = num(2);
                else if (t != null) t.isOn = bool.Parse(w[2]);
                else output.WriteLine("no slider or toggle " + w[1]);
                Engine.RunFrame(Step);
                break;
            case "type":
                Text field = Find<Text>(w[1]);
                if (field == null) output.WriteLine("no text field " + w[1]);
                else field.text += string.Join(" ", w.Skip(2));
                Engine.RunFrame(Step);
                break;
            case "show": output.Write(Show()); break;
            default: output.WriteLine("unknown command: " + line); break;
        }
    }

    private static string Names(IEnumerable<Transform> items)
    {
        return string.Join(", ", items.Where(i => i != null).Select(i => i.name));
    }

    private static string Texts(Transform t)
    {
        return t == null ? "" : string.Join(" | ", t.GetComponentsInChildren<Text>().Where(x => x.text != "").Select(x => x.text.Replace("\n", " ")));
    }

    // what the player sees, and the game state
    public static string Show()
    {
        GameManager g = GameManager.Instance;
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("== scene " + Application.loadedLevel + " " + Application.loadedLevelName + ", frame " + Time.frameCount);
        if (g == null)
        {
            return sb.ToString();
        }
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "state {0}, paused {1}, intro {2} stage {3}, day {4} ({5}) time {6:F3}",
            g.curState, g.paused, g.intro, g.introStage, g.weekDay, g.GetWeekdayName(), g.timeNum));
        sb.AppendLine("status: " + g.status);
        HUDscript hud = UnityEngine.Object.FindObjectOfType<HUDscript>();
        if (hud != null) sb.AppendLine("HUD: " + hud.moneyHUD.text + " | " + hud.packHUD.text + " | " + hud.districtName.text);
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "credits {0:F1}, luck {1:F1}, food {2}/{3:F1}, sick {4}, charges {5}",
            g.municipalCredits, g.luck, g.hasEatenToday, g.minDailyFood, g.sick, g.incineratorCharges));
        if (g.player != null) sb.AppendLine("player " + g.player.position + (g.firstPerson ? " first person" : ""));
        if (g.itemName != null && g.curState == GameManager.GameState.interacting && g.closestItem != null && g.closestItem.tag == "item") sb.AppendLine("item: " + g.itemName.text + " - " + g.itemText.text);
        sb.AppendLine("inventory: " + Names(g.invItems));
        sb.AppendLine("chest: " + Names(g.chestItems));
        if (g.dialText != null && g.curState == GameManager.GameState.interacting && !g.paused && g.dialText.text != "")
        {
            sb.AppendLine("dialogue: " + g.dialName.text + ": " + g.dialText.text);
            foreach (Button b in new[] { g.dialButton1, g.dialButton2, g.dialButton3 })
            {
                Text label = b.GetComponentInChildren<Text>();
                if (b.gameObject.activeInHierarchy && label != null && label.text != "") sb.AppendLine("  [" + b.name + "] " + label.text);
            }
        }
        foreach (RectTransform screen in g.wareScreens)
        {
            if (screen.gameObject.activeInHierarchy && g.buyItemUI.curDS != null && g.buyItemUI.curDS.wareDisplay && !g.buyItemUI.curDS.trader) sb.AppendLine("ware: " + Texts(screen));
        }
        PauseMenuUI pause = UnityEngine.Object.FindObjectOfType<PauseMenuUI>();
        if (pause != null && g.paused) sb.AppendLine("pause menu: " + pause.toDoListText.text.Replace("\n", " / "));
        if (g.steamSc != null) sb.AppendLine("achievements: " + string.Join(", ", g.steamSc.achievements.Where(a => a.m_bAchieved).Select(a => a.m_strName)));
        sb.AppendLine("events: " + string.Join(", ", GoogleAnalyticsV4.LoggedEvents));
        return sb.ToString();
    }
}
