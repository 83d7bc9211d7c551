/*
 * Drives a widget's alpha as a damage flash and a low-health pulse. While enabled, it listens for
 * player health changes, and each change either flashes the widget by an amount scaled to the hit
 * (then fades it out) or switches a looping pulse on or off. All tweens write the same alpha, so
 * each new effect kills the others first, and OnKill callbacks clear the fields.
 */
using UnityEngine;
using DG.Tweening;

namespace com.lanbenex.ufps {
	public class NGUIDamagedFlash : NGUIRegisterControl {
		UIWidget widget;
		Tween show;
		Tween hide;
		Tween lowHealth;
		bool isLowHealth;
		public float showDuration = 0.2f;
		public float hideSpeed = 0.2f;
		public float lowHPLoopDuration = 0.5f;
		public float lowHPAlphaMin = 0.8f;

		protected override void Awake() {
			base.Awake();
			widget = GetComponent<UIWidget>();
		}

		protected override void OnEnable() {
			base.OnEnable();
			widget.alpha = 0;
			// Start runs this again on the first enable, so the handler is added once initialized.
			if (m_Initialized)
				PlayerDamageHandler.OnPlayerHealthChange += OnPlayerHealthChange;
		}

		protected override void OnDisable() {
			base.OnDisable();
			killTweens();
			PlayerDamageHandler.OnPlayerHealthChange -= OnPlayerHealthChange;
		}

		void OnPlayerHealthChange(float current, float previous, float max) {
			float lowHPTheshold = 0.2f * max;
			bool isAboveLowHP = false;
			// isAboveLowHP is true while health is above 20% of max; the flag is inverted when
			// passed on below.
			if ((isAboveLowHP = current > lowHPTheshold) && current < previous) {
				float healthDamageRegainTheshold = max * 0.3f;
				// With max 100, a drop from 80 to 75 gives (5 / 30) * 3 = 0.5, and any drop of 10
				// or more clamps to 1.
				float intensity = Mathf.Clamp01(((previous - current) / healthDamageRegainTheshold) * 3f);
				OnMessage_HUDDamageFlash(intensity);
			}
			OnMessage_HUDLowHealthEffect(!isAboveLowHP);
		}

		protected virtual void OnMessage_HUDDamageFlash(float intensity) {
			// Adds to the current alpha so quick repeated hits stack, clamped to 1.
			intensity = Mathf.Clamp01(widget.alpha + intensity);
			killTweens();
			show = DOTween.To(() => widget.alpha, x => widget.alpha = x, intensity, showDuration);
			show.OnComplete(OnShowComplete);
			show.OnKill(() => show = null);
		}

		protected virtual void OnMessage_HUDLowHealthEffect(bool isLowHP) {
			// Only transitions act. Entering low health fades to 1 and then yoyos between 1 and
			// lowHPAlphaMin with no end, while leaving it fades to 0. A repeated call in the same
			// state changes nothing.
			if (isLowHealth && !isLowHP) {
				killTweens();
				hide = DOTween.To(() => widget.alpha, x => widget.alpha = x, 0, lowHPLoopDuration);
				hide.OnKill(() => hide = null);
			} else if (isLowHP && !isLowHealth) {
				killTweens();
				show = DOTween.To(() => widget.alpha, x => widget.alpha = x, 1, lowHPLoopDuration);
				show.OnComplete(() => {
					lowHealth = DOTween.To(() => widget.alpha, x => widget.alpha = x, lowHPAlphaMin, lowHPLoopDuration);
					lowHealth.SetLoops(-1, LoopType.Yoyo);
					lowHealth.OnKill(() => lowHealth = null);
				});
				show.OnKill(() => show = null);
			}

			isLowHealth = isLowHP;
		}

		void OnShowComplete() {
			if (widget.alpha > 0) {
				hide = DOTween.To(() => widget.alpha, x => widget.alpha = x, 0, hideSpeed);
				// hideSpeed becomes alpha per second, so fading from 1 at 0.2 takes 5 seconds.
				hide.SetSpeedBased();
				hide.OnKill(() => hide = null);
			}
		}

		void killTweens() {
			killTween(show);
			killTween(hide);
			killTween(lowHealth);
		}

		void killTween(Tween tween) {
			// Kill(false) stops the tween without jumping to its end value.
			if (tween != null && tween.IsActive())
				tween.Kill(false);
		}
	}
}
