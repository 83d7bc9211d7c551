using System;
using UnityEngine;

namespace com.lanbenex.ufps {
    /// <summary>
    /// Epinephrine item: for Duration seconds the shots deal DamageRate times the damage (every
    /// ProjectileInitSettings multiplies by the rate it is sent) and the player takes less damage
    /// (PlayerDamageHandler reads GameController.IsEpinephrineActive).
    /// </summary>
    public class NGUIEpinephrineButton : BaseItemButton {
        public static event Action<float> OnEpinephrineChange;

        public float DamageRate = 1.5f;

        public float Duration = 10f;

        protected override void OnClick() {
            // Ignored while a dose is still working.
            if (!GameController.Instance.IsEpinephrineActive) {
                base.OnClick();
            }
        }

        protected override void done() {
            GameController.Instance.IsEpinephrineActive = true;
            if (OnEpinephrineChange != null) {
                OnEpinephrineChange(DamageRate);
            }
            vp_Timer.In(Duration, OnStop);
            base.done();
        }

        void OnStop() {
            GameController.Instance.IsEpinephrineActive = false;
            // Sending the inverse rate takes the boost back off.
            if (OnEpinephrineChange != null) {
                OnEpinephrineChange(1f / DamageRate);
            }
        }
    }
}
