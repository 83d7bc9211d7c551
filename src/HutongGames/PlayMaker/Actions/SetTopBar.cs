/*
 * Makes one copy of the TopBar template under each transform in Parents. The matching Cotrols
 * entry sets each copy's FSM switches, and each copy gets the template's local position, rotation
 * and scale. Each copy is then made visible, activated and given a ProgressGrid initialized with
 * 10. The template is destroyed afterwards.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("UI")]
    public class InitTopBar : FsmStateAction
    {
        public Transform TopBar;
        [CompoundArray("Parents", "Transform", "Control")]
        public Transform[] Parents;
        /// <summary>
        /// Parallel to Parents: entry i configures the copy under Parents[i], so this array needs
        /// at least as many entries.
        /// </summary>
        public TopBarControl[] Cotrols;

        public override void OnEnter()
        {
            var position = TopBar.localPosition;
            var rotation = TopBar.localRotation;
            var scale = TopBar.localScale;

            for (int i = 0; i < Parents.Length; i++)
            {
                Transform topbar = GameObject.Instantiate(TopBar) as Transform;
                var fsm = topbar.gameObject.GetComponent<PlayMakerFSM>();
                // Each No* flag is inverted into the copy's Can* FSM bool. All flags false means
                // every Can* is true.
                fsm.FsmVariables.GetFsmBool("CanBack").Value = !Cotrols[i].NoBack;
                fsm.FsmVariables.GetFsmBool("CanSale").Value = !Cotrols[i].NoSale;
                fsm.FsmVariables.GetFsmBool("CanShop").Value = !Cotrols[i].NoShop;
                fsm.FsmVariables.GetFsmBool("CanCharge").Value = !Cotrols[i].NoCharge;

                // Assigning parent keeps the world pose, so the template's local values are
                // reapplied after it.
                topbar.parent = Parents[i];

                topbar.localPosition = position;
                topbar.localRotation = rotation;
                topbar.localScale = scale;

                NGUIExtension._TweenAlpha(topbar, true, 0);

                topbar.gameObject.SetActive(true);
                topbar.GetComponentInChildren<ProgressGrid>().Initialize(10);
            }

            // The template is destroyed only after all copies exist.
            GameObject.Destroy(TopBar.gameObject);
            Finish();
        }
    }

    /// <summary>
    /// Per-parent switches for one top bar copy; each true flag turns the matching Can* variable
    /// off.
    /// </summary>
    public class TopBarControl
    {
        public bool NoBack;
        public bool NoSale;
        public bool NoShop;
        public bool NoCharge;
    }
}
