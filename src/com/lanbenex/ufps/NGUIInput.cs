using System.Collections.Generic;

namespace com.lanbenex.ufps {
    /// <summary>
    /// Where the touch controls meet the input: each NGUITouchButton joins the callback table of
    /// its Action (only actions listed here), NGUITouchLook answers the look axes. The Get methods
    /// ask every joined control and answer true when any of them does.
    /// </summary>
    public static class NGUIInput {
        public delegate bool ButtonCallback(string action, bool hold);

        public delegate float AxisCallback(string axis);

        static readonly string[] Actions = { "Attack", "Zoom", "Reload" };

        public static readonly Dictionary<string, ButtonCallback> ButtonHoldCallbacks = Table();
        public static readonly Dictionary<string, ButtonCallback> ButtonDownCallbacks = Table();
        public static readonly Dictionary<string, ButtonCallback> ButtonUpCallbacks = Table();

        public static event AxisCallback LookAxisCallback;

        static Dictionary<string, ButtonCallback> Table() {
            var table = new Dictionary<string, ButtonCallback>();
            foreach (string action in Actions) {
                table[action] = null;
            }
            return table;
        }

        public static bool GetButton(string action) {
            return Ask(ButtonHoldCallbacks, action, true);
        }

        public static bool GetButtonDown(string action) {
            return Ask(ButtonDownCallbacks, action, false);
        }

        /// <summary>
        /// Sum of what the look controls answer for "Mouse X" or "Mouse Y".
        /// </summary>
        public static float GetLookAxis(string axis) {
            float value = 0f;
            if (LookAxisCallback != null) {
                foreach (AxisCallback callback in LookAxisCallback.GetInvocationList()) {
                    value += callback(axis);
                }
            }
            return value;
        }

        static bool Ask(Dictionary<string, ButtonCallback> table, string action, bool hold) {
            ButtonCallback callbacks;
            if (!table.TryGetValue(action, out callbacks) || callbacks == null) {
                return false;
            }
            bool result = false;
            // Every control is asked, so each one consumes its own press.
            foreach (ButtonCallback callback in callbacks.GetInvocationList()) {
                result |= callback(action, hold);
            }
            return result;
        }
    }
}
