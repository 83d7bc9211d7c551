/*
 * Links a UI button's press state to NGUIInput callbacks for a named Action. OnPress records
 * whether the button is held or has just been released. On enable, the one handler chosen by Event
 * is added to that action's callback in NGUIInput, provided the key exists, and it is removed on
 * disable. Each handler answers true only when the action matches, the event-binding placeholder
 * isn't selected and the press state fits. The press and release handlers then clear their flag,
 * so each press or release is reported once.
 */
using System;
using UnityEngine;

namespace com.lanbenex.ufps {
    public class NGUITouchButton : NGUIControl {

        public string Action;

        public NGUIButtonState Event;
        public enum NGUIButtonState
        {
            OnPress,
            OnRelease,
            OnHold,
        }

        protected bool m_ButtonPressed;

        protected bool m_IsEventBinding;

        private void Start()
        {
            // Buttons whose Action is this placeholder never report any state.
            this.m_IsEventBinding = Action == ("Event Binding ⇆");
            base.Start();
        }

        protected override void OnEnable()
        {
            // Before initialization no callback is added. The later removal in OnDisable is then a
            // no-op, since removing an unsubscribed delegate changes nothing.
            if (!m_Initialized)
            {
                return;
            }
            base.OnEnable();

            RegisterTouchCallbacks();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Clearing both flags keeps a re-enabled button from reporting a press or release left
            // over from before.
            m_ButtonPressed = false;
            m_ButtonUp = false;

            UnregisterTouchCallbacks();
        }

        protected virtual void RegisterTouchCallbacks()
        {
            // Event and Action must not change between enable and disable, or removal targets a
            // different handler than the one that was added.
            if (Event == NGUIButtonState.OnHold && NGUIInput.ButtonHoldCallbacks.ContainsKey(Action))
                NGUIInput.ButtonHoldCallbacks[Action] += OnButtonHoldAction;

            if (Event == NGUIButtonState.OnPress && NGUIInput.ButtonDownCallbacks.ContainsKey(Action))
                NGUIInput.ButtonDownCallbacks[Action] += OnButtonDownAction;

            if (Event == NGUIButtonState.OnRelease && NGUIInput.ButtonUpCallbacks.ContainsKey(Action))
                NGUIInput.ButtonUpCallbacks[Action] += OnButtonUpAction;
        }

        protected virtual void UnregisterTouchCallbacks()
        {
            if (Event == NGUIButtonState.OnHold && NGUIInput.ButtonHoldCallbacks.ContainsKey(Action))
                NGUIInput.ButtonHoldCallbacks[Action] -= OnButtonHoldAction;

            if (Event == NGUIButtonState.OnPress && NGUIInput.ButtonDownCallbacks.ContainsKey(Action))
                NGUIInput.ButtonDownCallbacks[Action] -= OnButtonDownAction;

            if (Event == NGUIButtonState.OnRelease && NGUIInput.ButtonUpCallbacks.ContainsKey(Action))
                NGUIInput.ButtonUpCallbacks[Action] -= OnButtonUpAction;
        }

        /// <summary>
        /// Unlike the press and release handlers, this one clears nothing, so it answers true on
        /// every call while the button is held.
        /// </summary>
        protected virtual bool OnButtonHoldAction(string action, bool hold = false)
        {
            if (this.Action != action) return false;

            if (m_IsEventBinding) return false;

            if (!m_ButtonPressed) return false;

            if (Event != NGUIButtonState.OnHold) return false;

            return true;
        }

        protected virtual bool OnButtonDownAction(string action, bool hold = false)
        {  
            //type not match,not relevant to this
            if (this.Action != action) return false;

            if (m_IsEventBinding) return false;

            if (!m_ButtonPressed) return false;

            if (Event != NGUIButtonState.OnPress) return false;

            if (!this.enabled) return false;

            //key down was repsonded,this variable reset to false
            m_ButtonPressed = false;

            return true;
        }

        protected virtual bool OnButtonUpAction(string action, bool hold = false)
        {
            if (this.Action != action) return false;

            if (m_IsEventBinding) return false;

            // A release counts only once the button is no longer pressed and m_ButtonUp is set.
            if (m_ButtonPressed) return false;

            if (!m_ButtonUp) return false;

            if (Event != NGUIButtonState.OnRelease) return false;

            if (!this.enabled) return false;

            m_ButtonUp = false;
            
            return true;
        }

        private bool m_ButtonUp;

        protected override void OnPress(bool press)
        {
            m_ButtonPressed = press;
            // Press sets pressed=true and up=false; release sets pressed=false and up=true.
            // OnButtonUpAction clears up after reporting it once.
            m_ButtonUp = !press;
        }
    }
}
