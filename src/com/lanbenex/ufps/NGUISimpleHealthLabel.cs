/*
 * Shows the player's health as a whole number in the required UILabel. Health is read every frame
 * and the int cast drops any fraction, so 57.9 shows as 57.
 */
using UnityEngine;

namespace com.lanbenex.ufps {
    [RequireComponent(typeof(UILabel))]
    public class NGUISimpleHealthLabel : NGUIControl {
        protected UILabel label;
        private int health;
        
        protected int Health
        {
            get { return health; }
            set { 
                // The text is rebuilt only on change. Because health starts at 0, a starting
                // health of 0 never writes the label.
                if (health != value)
                {
                    health = value;
                    label.text = health.ToString();
                }
            }
        }
        
        protected override void Awake()
        {
            base.Awake();
            label = GetComponent<UILabel>();
        }

        protected virtual void Update()
        {
            Health = (int)player.Health.Get();
        }
    }

}
