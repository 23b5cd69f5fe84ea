// Stand-in for the Unity Input System package, not the package: devices, actions and users written
// from how the game's scripts call them. The host presses keys (Keyboard.Press) and performs or
// cancels a PlayerInput's actions (InputAction.Perform, InputAction.Cancel).
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum Key
    {
        None,
        Escape,
        LeftCtrl
    }

    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public class InputDevice
    {
    }

    public sealed class KeyControl
    {
        internal bool pressed;

        public bool wasPressedThisFrame => pressed;
    }

    public sealed class Keyboard : InputDevice
    {
        private readonly Dictionary<Key, KeyControl> keys = new Dictionary<Key, KeyControl>();

        public static Keyboard current { get; internal set; } = new Keyboard();

        public KeyControl this[Key key]
        {
            get
            {
                if (!keys.TryGetValue(key, out KeyControl control))
                {
                    keys[key] = control = new KeyControl();
                }
                return control;
            }
        }

        public KeyControl leftCtrlKey => this[Key.LeftCtrl];

        /// <summary>
        /// Host: presses and releases the key. It reads as pressed during the next frame, and every
        /// enabled action bound to it is performed now.
        /// </summary>
        public void Press(Key key)
        {
            this[key].pressed = true;
            InputAction.PerformBound("<Keyboard>/" + key);
        }

        internal void EndFrame()
        {
            foreach (KeyControl control in keys.Values)
            {
                control.pressed = false;
            }
        }
    }

    public sealed class Mouse : InputDevice
    {
        public static Mouse current { get; internal set; } = new Mouse();
    }

    public class InputAction : IDisposable
    {
        private static readonly List<InputAction> enabledActions = new List<InputAction>();
        private readonly string binding;
        private bool inProgress;
        private bool enabled;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            this.binding = binding;
        }

        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public string name { get; }

        public void Enable()
        {
            if (!enabled)
            {
                enabled = true;
                enabledActions.Add(this);
            }
        }

        /// <summary>
        /// An action disabled while performed is canceled first.
        /// </summary>
        public void Disable()
        {
            Cancel();
            enabled = false;
            enabledActions.Remove(this);
        }

        public void Dispose() => Disable();

        /// <summary>
        /// Host: performs the action with this value, if it is enabled.
        /// </summary>
        public void Perform(object value = null)
        {
            if (enabled)
            {
                inProgress = true;
                Invoke(performed, value);
            }
        }

        /// <summary>
        /// Host: cancels the action, if it is enabled and was performed.
        /// </summary>
        public void Cancel()
        {
            if (enabled && inProgress)
            {
                inProgress = false;
                Invoke(canceled, null);
            }
        }

        private static void Invoke(Action<CallbackContext> callbacks, object value)
        {
            try
            {
                callbacks?.Invoke(new CallbackContext(value));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void PerformBound(string path)
        {
            foreach (InputAction action in enabledActions.ToArray())
            {
                if (string.Equals(action.binding, path, StringComparison.OrdinalIgnoreCase))
                {
                    action.Perform(1f);
                    action.inProgress = false;
                }
            }
        }

        internal static void DisableAll() => enabledActions.Clear();

        public struct CallbackContext
        {
            private readonly object value;

            internal CallbackContext(object value)
            {
                this.value = value;
            }

            public TValue ReadValue<TValue>() where TValue : struct => value is TValue read ? read : default;
        }
    }

    /// <summary>
    /// Named actions, as the scene's input asset holds them.
    /// </summary>
    public class InputActionAsset
    {
        private readonly List<InputAction> actions = new List<InputAction>();
        private bool enabled;

        public InputAction this[string actionNameOrId] => actions.Find(a => a.name == actionNameOrId);

        /// <summary>
        /// Host: adds an action, enabled if the asset is.
        /// </summary>
        public InputAction AddAction(string name)
        {
            var action = new InputAction(name);
            actions.Add(action);
            if (enabled)
            {
                action.Enable();
            }
            return action;
        }

        public void Enable()
        {
            enabled = true;
            actions.ForEach(a => a.Enable());
        }

        public void Disable()
        {
            enabled = false;
            actions.ForEach(a => a.Disable());
        }
    }

    /// <summary>
    /// Its actions are enabled only while the component is.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions { get; } = new InputActionAsset();
        public Users.InputUser user { get; } = new Users.InputUser();

        private void OnEnable() => actions.Enable();
        private void OnDisable() => actions.Disable();
    }
}

namespace UnityEngine.InputSystem.Users
{
    /// <summary>
    /// A player and the devices paired with it.
    /// </summary>
    public class InputUser
    {
        private readonly List<InputDevice> devices = new List<InputDevice>();

        public List<InputDevice> pairedDevices => new List<InputDevice>(devices);

        public void UnpairDevice(InputDevice device) => devices.Remove(device);

        public static InputUser PerformPairingWithDevice(InputDevice device, InputUser user)
        {
            if (!user.devices.Contains(device))
            {
                user.devices.Add(device);
            }
            return user;
        }
    }
}
