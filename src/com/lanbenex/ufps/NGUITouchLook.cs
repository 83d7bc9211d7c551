/*
 * Turns drags on a UIDragSpringDelta into look input, and eases the x component of player rotation
 * back toward zero after the finger lifts. While enabled it serves m_LookVector to NGUIInput
 * through GetLook and sets the shared CanControlLook; disabling clears both. Releasing starts an
 * AutoPitchDelay timer that allows auto pitch, and pressing again cancels it. Update then lerps
 * the rotation while no climb, zoom or enemy tracking is active.
 */
using UnityEngine;

namespace com.lanbenex.ufps {
    public class NGUITouchLook : NGUIControl {
        
        public float AutoPitchSpeed = 2.75f;

        public float AutoPitchDelay = 3.5f;

        public bool AutoPitchWhenIdle = true;

        public bool AutopitchFoldout;

        public UIDragSpringDelta dragSpring;

        protected bool m_ShouldAutoPitch;
        
        public static float AimSensitivity {
            get { return GameManager.AimSensitivity; }
            set { GameManager.AimSensitivity = value; }
        }

        /// <summary>
        /// Static and shared by every instance. Each enable sets it true and each disable sets it
        /// false.
        /// </summary>
        public static bool CanControlLook = true;

        /// <summary>
        /// This keeps the last scaled drag until the next drag or a disable.
        /// </summary>
        [SerializeField]
        protected Vector2 m_LookVector = Vector2.zero;

        /// <summary>
        /// A single handle is reused, so a new press can cancel the timer that is still pending.
        /// </summary>
        protected vp_Timer.Handle m_AutoPitchTimer = new vp_Timer.Handle();

        protected override void Start() {
            // Found before base.Start, whose OnEnable call makes the subscriptions once.
            if (dragSpring == null)
            {
                dragSpring = GetComponent<UIDragSpringDelta>();
            }
            base.Start();
        }

        protected override void OnEnable()
        {
            // Without initialization nothing is subscribed, and the removals in OnDisable then do
            // nothing.
            if (!m_Initialized)
                return;
     
            base.OnEnable();
            this.m_LookVector = Vector2.zero;
            NGUIInput.LookAxisCallback += GetLook;
            CanControlLook = true;

            if (this.dragSpring != null)
            {
                this.dragSpring.OnDragDelegate += OnDragSpringDrag;
            }
        }

        protected virtual void OnDragSpringDrag(Vector2 delta)
        {
            if (CanControlLook)
            {
                // A delta of (4, −2) with sensitivity 2 gives (8, −4).
                m_LookVector = delta * AimSensitivity;
            }
            else
            {
                m_LookVector = Vector2.zero;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            this.m_LookVector = Vector2.zero;
            NGUIInput.LookAxisCallback -= GetLook;
            CanControlLook = false;

            if (this.dragSpring != null)
            {
                this.dragSpring.OnDragDelegate -= OnDragSpringDrag;
            }
        }

        protected virtual void Update()
        {
            AutoPitchUpdate();
        }

        protected virtual void AutoPitchUpdate()
        {
            // A speed of 0 turns auto pitch off here and also stops OnPress from starting the
            // timer.
            if (AutoPitchSpeed == 0)
                return;

            if (!m_ShouldAutoPitch)
                return;

            if (player.Climb.Active)
                return;

            if (player.Zoom.Active)
                return;

            // In the editor, auto pitch runs only when mouse simulation is on.
            if (!vp_GlobalEventReturn<bool>.Send("SimulateTouchWithMouse") && Application.isEditor)
                return;

            if (vp_GlobalEventReturn<bool>.Send("Tracking Enemy"))
                return;
            
            // isMoving is true when a movement axis is non-zero. That case uses full speed; otherwise
            // half speed, and only if AutoPitchWhenIdle is set.
            bool isMoving = vp_Input.GetAxisRaw("Horizontal") != 0 || vp_Input.GetAxisRaw("Vertical") != 0;
            // The lerp factor is deltaTime × speed: 0.02 × 2.75 = 0.055 when moving, halved to
            // 0.0275 when idle. Each frame the x component therefore closes that fraction of its
            // remaining distance to 0.
            if (isMoving || AutoPitchWhenIdle)
            {
                player.Rotation.Set(Vector2.Lerp(player.Rotation.Get(), new Vector2(0, player.Rotation.Get().y), Time.deltaTime * (isMoving ? this.AutoPitchSpeed : this.AutoPitchSpeed * 0.5f)));
            }
        }

        protected override void OnPress(bool press)
        {
            if (press)
            {
                m_ShouldAutoPitch = false;
                m_AutoPitchTimer.Cancel();
            }
            else
            {
                if (AutoPitchSpeed == 0)
                    return;
                
                // The flag stays true until the next press clears it.
                vp_Timer.In(AutoPitchDelay, delegate {

                    m_ShouldAutoPitch = true;

                }, m_AutoPitchTimer);
            }
        }

        protected virtual float GetLook(string id)
        {
            // Any other axis id returns 0.
            return (id == "Mouse X" ? this.m_LookVector.x : (id == "Mouse Y" ? this.m_LookVector.y : 0f));
        }
    }
}
