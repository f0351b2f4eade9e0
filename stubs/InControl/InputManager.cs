// Stand-in for the InControl input library (InControl): the key, mouse and gamepad control names
// that actions bind to, and the manager that updates every action set once per frame from the
// UnityEngine.Input stand-in and a gamepad state the host sets.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    // each key carries the Unity key code it reads
    public enum Key
    {
        A = KeyCode.A, D = KeyCode.D, E = KeyCode.E, I = KeyCode.I, P = KeyCode.P, Q = KeyCode.Q,
        S = KeyCode.S, W = KeyCode.W, Space = KeyCode.Space, Tab = KeyCode.Tab, Escape = KeyCode.Escape
    }

    public enum Mouse { PositiveX, NegativeX, PositiveY, NegativeY, PositiveScrollWheel, NegativeScrollWheel }

    public enum InputControlType
    {
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight,
        Action1, Action2, Action3, Action4,
        LeftBumper, RightBumper, Command
    }

    public static class InputManager
    {
        private static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();
        private static readonly Dictionary<InputControlType, float> gamepad = new Dictionary<InputControlType, float>();

        // host: holds a gamepad control at value (0 releases it) until set again
        public static void SetControl(InputControlType control, float value)
        {
            gamepad[control] = value;
        }

        // host: called by the engine at the start of each frame, before any Update
        public static void UpdateFrame()
        {
            foreach (PlayerActionSet set in actionSets.ToArray())
            {
                set.Update();
            }
        }

        internal static float GetControl(InputControlType control)
        {
            float value;
            return gamepad.TryGetValue(control, out value) ? value : 0f;
        }

        internal static void Attach(PlayerActionSet set) { actionSets.Add(set); }
        internal static void Detach(PlayerActionSet set) { actionSets.Remove(set); }
    }
}
