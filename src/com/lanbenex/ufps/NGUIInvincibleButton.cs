/*
 * Runs an item button that makes the player invincible for a while and animates the button's own
 * parts. Awake finds the ItemIcon scale tween and the InvincibleSplash texture and alpha tween,
 * and Start leaves both idle. Update pulses the icon while health is low. When done runs, it
 * tweens the rim colour of the current weapon, sets GameController's invincibility flag, starts
 * the splash fade and schedules OnStop five seconds later. OnStop undoes these changes through the
 * renderer array and tween id that done stored.
 */
using UnityEngine;
using DG.Tweening;

namespace com.lanbenex.ufps {
    public class NGUIInvincibleButton : BaseItemButton {
        private const float TWEEN_DURATION = 0.5f;
        private Transform itemTrans;
        private Transform splashTrans;
        private TweenScale tween;
        private Transform materialParent;
        private Renderer[] meshRenderer;
        private UITexture texture;
        private TweenAlpha tweenAlpha;
        /// <summary>
        /// OnStop writes this white, zero-alpha value back into each rim colour.
        /// </summary>
        private Color defaultMaterialRimColor = new Color(1, 1, 1, 0);
        /// <summary>
        /// The looping rim tween in done swings between the current rim colour and this colour.
        /// </summary>
        private Color TargetColor = new Color(1f, 0.588f, 0f);
        private float hpRate;

        // Use this for initialization
        protected override void Awake() {
            base.Awake();
            itemTrans = transform.FindChild("ItemIcon");
            tween = itemTrans.GetComponent<TweenScale>();
            splashTrans = transform.FindChild("InvincibleSplash");
            texture = splashTrans.GetComponent<UITexture>();
            tweenAlpha = splashTrans.GetComponent<TweenAlpha>();
        }

        protected override void Start() {
            base.Start();
            tween.enabled = false;
            texture.alpha = 0;
           
            tweenAlpha.enabled = false;
        }

        // Update is called once per frame
        protected override void Update() {
            base.Update();
            // Health is checked only every fifth frame (frames 5, 10, 15, …).
            if (Time.frameCount % 5 == 0) {
                // Health 30 of 100 gives 0.3, which enables the pulse; a rate of 0 or of 0.5 and
                // above stops it.
                hpRate = GameController.Instance.Player.Health.Get()/GameController.Instance.PlayerMaxHealth;
                if (hpRate > 0 && hpRate < 0.5f) {
                    tween.enabled = true;
                } else {
                    tween.enabled = false;
                    // A disabled TweenScale stops wherever it was, so the icon is put back to 1.6
                    // at once.
                    itemTrans.localScale = new Vector3(1.6f ,1.6f ,1.6f);
                }
            }

        }

        protected override void done() {
            // The renderers below the weapon's first child are stored so that OnStop can reset
            // them later.
            materialParent = GameController.Instance.PlayerWeaponHandler.CurrentWeapon.transform.GetChild(0);
            meshRenderer = materialParent.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < meshRenderer.Length; i++)
            {
                if (meshRenderer[i].transform.name.StartsWith("shoubi"))
                {
                    Material[] mats = meshRenderer[i].materials;
                    // Each tween lasts 0.5 s and yoyos 1000 times. Its id is this transform, so a
                    // single DOTween.Kill in OnStop stops all of them.
                    DOTween.To(() => mats[0].GetColor("_RimColor"), x => mats[0].SetColor("_RimColor", x), TargetColor, TWEEN_DURATION).SetLoops(1000, LoopType.Yoyo).SetId(transform);
                }
            }
            GameController.Instance.IsPlayerInvincible = true;
            tweenAlpha.enabled = true;
            // After 5 seconds, OnStop ends the effect.
            vp_Timer.In(5, this.OnStop);
            
            base.done();
        }


        void OnStop() {
            // This resets the first material's rim colour on every renderer collected in done,
            // including those whose names were not matched.
            for (int i = 0; i < meshRenderer.Length; i++)
            {
                Material[] mats = meshRenderer[i].materials;
                mats[0].SetColor("_RimColor", defaultMaterialRimColor);
            }
            DOTween.Kill(transform);
            GameController.Instance.IsPlayerInvincible = false;
            // The splash is hidden and its alpha tween stopped, so it doesn't stay visible between
            // uses.
            texture.alpha = 0;
            tweenAlpha.enabled = false;

        }
    }
}
