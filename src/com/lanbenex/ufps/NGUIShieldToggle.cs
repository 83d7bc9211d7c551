/*
 * Toggles a shield weapon from a UI button and shows the shield's remaining health as a sprite
 * fill. The shield counts as on while the player's current weapon name is "5". A click in that
 * state returns to the weapon index saved in shield. A click while it is off saves the current
 * weapon's index, reload duration and clip, then switches to "5". An empty shield must first be
 * bought for 10 diamonds, with time paused during the purchase. Instance points to the most recent
 * object to run Awake.
 */
using UnityEngine;
using System;
using DG.Tweening;
namespace com.lanbenex.ufps {
    public class NGUIShieldToggle : NGUIControl {
        public UISprite sprite;
        private float previousHP;
        public bool CanInteractive = true;

        public FPSEventHandler Player {
            get { return player; }
        }
        public static NGUIShieldToggle Instance { get; private set; }

        protected override void Awake() {
            base.Awake();
            Instance = this;
        }

        public bool IsShieldOn {
            get {
                return player.CurrentWeaponName.Get().Equals("5");
            }
        }

        public virtual void Update() {
            if (sprite != null) {
                float curValue = shield.CurrentHealth;
                // The fill only re-tweens when health moves by more than 0.1. The target is
                // health/max clamped to 0–1, so 30 of 60 gives 0.5.
                if (Math.Abs(previousHP - curValue) > 0.1f) {
                    DOTween.To(() => sprite.fillAmount, v => sprite.fillAmount = v, Mathf.Clamp01(curValue / shield.MaxHealth), 0.2f).SetEase(Ease.OutQuad).SetId(sprite).Play();

                    previousHP = curValue;
                }
            }
        }

        public virtual void OnClick() {
            if (CanInteractive) {
                if (IsShieldOn) {
                    player.SetWeapon.TryStart(shield.CurrentWeaponIndex);
                } else {
                    if (shield.CurrentHealth <= 0) {

                        TimeManager.PauseTime();
                        int price = 10;
                        GameManager.PurchaseWithDiamond(price, result => {
                            // Time resumes whether the purchase succeeded or not.
                            TimeManager.UnpauseTime();
                            if (result) {
                                UIToast.ShowUseDiamonds(price);
                                shield.Restore();
                                OpenShield();
                            }

                        }, true);
                    } else {
                        OpenShield();
                    }
                }
            }
        }

        private void OpenShield() {
            // These values are saved so that the next click can switch back to this weapon.
            shield.CurrentWeaponIndex = player.CurrentWeaponIndex.Get();
            shield.CurrentWeaponReloadDuration = player.CurrentWeaponReloadDuration.Get();
            shield.CurrentWeaponReloadAudioClip = player.CurrentWeaponReloadAudioClip.Get();
            player.SetWeaponByName.Try("5");
        }
    }

}
