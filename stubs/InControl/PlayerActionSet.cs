// Stand-in for the InControl input library (InControl): action sets, actions bound to keys, mouse
// directions and gamepad controls, and one- and two-axis actions built from pairs of actions.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public abstract class PlayerActionSet
    {
        private readonly List<PlayerAction> actions = new List<PlayerAction>();
        private readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

        protected PlayerActionSet()
        {
            InputManager.Attach(this);
        }

        // stops updating this set; its actions keep their last values
        public void Destroy()
        {
            InputManager.Detach(this);
        }

        /// <summary>
        /// The name argument is ignored in this stub, while InControl keeps it as the action's
        /// Name.
        /// </summary>
        protected PlayerAction CreatePlayerAction(string name)
        {
            PlayerAction action = new PlayerAction();
            actions.Add(action);
            return action;
        }

        protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction)
        {
            return new PlayerOneAxisAction(negativeAction, positiveAction);
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            PlayerTwoAxisAction action = new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
            twoAxisActions.Add(action);
            return action;
        }

        internal void Update()
        {
            foreach (PlayerAction action in actions)
            {
                action.Update();
            }
            foreach (PlayerTwoAxisAction action in twoAxisActions)
            {
                action.Update();
            }
        }
    }

    public class PlayerAction
    {
        private readonly List<Key> keys = new List<Key>();
        private readonly List<Mouse> mouseDirections = new List<Mouse>();
        private readonly List<InputControlType> controls = new List<InputControlType>();
        private bool wasPressedLastFrame;

        // the strongest of the bound inputs this frame, 0 when none is active
        public float Value { get; private set; }
        public bool IsPressed { get { return Value > 0f; } }
        public bool WasPressed { get { return IsPressed && !wasPressedLastFrame; } }

        public static implicit operator bool(PlayerAction action)
        {
            return action.IsPressed;
        }

        public void AddDefaultBinding(Key key) { keys.Add(key); }
        public void AddDefaultBinding(Mouse direction) { mouseDirections.Add(direction); }
        public void AddDefaultBinding(InputControlType control) { controls.Add(control); }

        internal void Update()
        {
            wasPressedLastFrame = IsPressed;
            float value = 0f;
            foreach (Key key in keys)
            {
                if (Input.GetKey((KeyCode)key)) value = 1f;
            }
            foreach (Mouse direction in mouseDirections)
            {
                value = Mathf.Max(value, MouseValue(direction));
            }
            foreach (InputControlType control in controls)
            {
                value = Mathf.Max(value, InputManager.GetControl(control));
            }
            Value = value;
        }

        // one side of a mouse axis: movement the other way counts as 0
        private static float MouseValue(Mouse direction)
        {
            switch (direction)
            {
                case Mouse.PositiveX: return Mathf.Max(0f, Input.GetAxisRaw("Mouse X"));
                case Mouse.NegativeX: return Mathf.Max(0f, -Input.GetAxisRaw("Mouse X"));
                case Mouse.PositiveY: return Mathf.Max(0f, Input.GetAxisRaw("Mouse Y"));
                case Mouse.NegativeY: return Mathf.Max(0f, -Input.GetAxisRaw("Mouse Y"));
                case Mouse.PositiveScrollWheel: return Mathf.Max(0f, Input.GetAxisRaw("Mouse ScrollWheel"));
                default: return Mathf.Max(0f, -Input.GetAxisRaw("Mouse ScrollWheel"));
            }
        }
    }

    // positive minus negative action
    public class PlayerOneAxisAction
    {
        private readonly PlayerAction negativeAction;
        private readonly PlayerAction positiveAction;

        internal PlayerOneAxisAction(PlayerAction negativeAction, PlayerAction positiveAction)
        {
            this.negativeAction = negativeAction;
            this.positiveAction = positiveAction;
        }

        public float Value { get { return positiveAction.Value - negativeAction.Value; } }

        public static implicit operator float(PlayerOneAxisAction action)
        {
            return action.Value;
        }
    }

    public class PlayerTwoAxisAction
    {
        private readonly PlayerAction negativeX, positiveX, negativeY, positiveY;
        private Vector2 lastValue;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        public Vector2 Value { get; private set; }
        public bool HasChanged { get { return Value != lastValue; } }

        // runs after the set's actions have taken this frame's input
        internal void Update()
        {
            lastValue = Value;
            Value = new Vector2(positiveX.Value - negativeX.Value, positiveY.Value - negativeY.Value);
        }
    }
}
