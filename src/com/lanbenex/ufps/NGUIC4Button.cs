/*
 * Implements an item button that, when used, starts every registered C4 explosion and deals 3000
 * damage to every live monster. Every fifth frame, Update checks whether any helicopter or truck
 * exists. While one does, it animates the icon, sends a one-time tip through the PlayMaker talk
 * avatar, and shows the tip graphic. Otherwise it stops the animation and restores everything to
 * its default pose. Damage is applied in a coroutine that waits until the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.lanbenex.ufps {
    public class NGUIC4Button : BaseItemButton {
        private Dictionary<GameObject, MonsterInfo> allLiveMonsters;
        private Dictionary<Transform, C4Explosion> allC4ExploPositions;
        private List<MonsterInfo> allMonsterInfo = new List<MonsterInfo>();
        /// <summary>
        /// True while the tip may be sent; it is cleared after sending and set again when no
        /// helicopter or truck remains, so the tip appears once each time they appear.
        /// </summary>
        private bool isShowMessage = true;
        private TalkAvatarMessage avatar;
        private Transform itemTrans;
        private TweenScale itemTween;
        private Transform tipTrans;
        private Transform circleTrans;
        private TweenScale circleTween;
        private Transform fingerTrans;
        private TweenPosition fingerTween;
        private Vector3 defaultScale, defaultPosition;


        protected override void Awake() {
            base.Awake();
            itemTrans = transform.FindChild("ItemIcon");
            itemTween = itemTrans.GetComponent<TweenScale>();
            allMonsterInfo.Clear();
            // The tip objects are fetched only when item tips are enabled, and every later use
            // checks the same flag. The saved scale and position are restored when the tip is
            // hidden.
            if (GameController.Instance.IsShowItemTip) {
                tipTrans = transform.FindChild("Tip");
                circleTrans = tipTrans.GetChild(0);
                circleTween = circleTrans.GetComponent<TweenScale>();
                defaultScale = circleTrans.localScale;
                fingerTrans = tipTrans.GetChild(1);
                fingerTween = fingerTrans.GetComponent<TweenPosition>();
                defaultPosition = fingerTrans.localPosition;
            }
        }

        protected override void Update() {
            base.Update();
            // Runs only on every fifth frame.
            if (Time.frameCount % 5 == 0) {
                if (GameController.Instance.AllHelicopterAndTruck.Count > 0) {
                    itemTween.enabled = true;
                    if (isShowMessage) {
                        if (avatar == null) {
                            // Looked up once from the PlayMaker global "GAMING/TalkAvatar" and
                            // then cached.
                            avatar = (TalkAvatarMessage)HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmObject("GAMING/TalkAvatar").Value;
                        }
                        avatar.icon_enum = E_AvatarIcon.Talking_Default;
                        avatar.message = Localization.Get("msg-item-C4-tip") + Localization.Get("msg-item-Epinephrine-tip");
                        isShowMessage = false;
                    }
                    if (GameController.Instance.IsShowItemTip) {
                        tipTrans.gameObject.SetActive(true);
                    }
                } else {
                    itemTween.enabled = false;
                    // Disabling the tween leaves the icon at whatever scale it had reached, so the
                    // scale is set back to 1.6.
                    itemTrans.localScale = new Vector3(1.6f, 1.6f, 1.6f);
                    isShowMessage = true;
                    if (GameController.Instance.IsShowItemTip) {
                        tipTrans.gameObject.SetActive(false);
                        circleTrans.localScale = defaultScale;
                        fingerTrans.localPosition = defaultPosition;
                    }
                }
            }
        }

        protected override void done() {
            allMonsterInfo.Clear();
            // Starts the explosions first and skips entries whose value is null; monster damage
            // follows in KillMonsters.
            allC4ExploPositions = GameController.Instance.AllC4ExploPositions;
            foreach (KeyValuePair<Transform, C4Explosion> item in allC4ExploPositions) {
                if (item.Value != null) {
                    item.Value.StartExplosion();
                }
            }
            allLiveMonsters = GameController.Instance.AllLiveMonsters;
            StartCoroutine(KillMonsters());
            base.done();
        }

        private IEnumerator KillMonsters() {
            // After the frame ends, living monsters are copied from the dictionary into
            // allMonsterInfo, and damage is then applied from that list with IsDead checked again.
            yield return new WaitForEndOfFrame();
            foreach (KeyValuePair<GameObject, MonsterInfo> item in allLiveMonsters) {
                if (item.Value != null && !item.Value.IsDead) {
                    allMonsterInfo.Add(item.Value);
                }
            }
            string truck = GameController.Instance.SpecialModelName["Truck"];
            for (int i = 0; i < allMonsterInfo.Count; i++) {
                MonsterInfo info = allMonsterInfo[i];
                if (info != null && !info.IsDead) {
                    // A monster whose model name matches the "Truck" entry takes damage through
                    // TakeDamageWithCarrier on the Truck body part; any other monster takes plain
                    // TakeDamage.
                    if (truck.Equals(info.MonsterProp.Model)) {
                        info.TakeDamageWithCarrier(3000f, E_BodyPart.Truck);
                    } else {
                        info.TakeDamage(3000f);
                    }
                }
            }
        }
    }
}
