/*
 * Hit zone for a boss part that can knock the boss down once. When TakeDownOnDamage is set, the
 * next projectile hit calls TakeDown on the boss's BossPartsStates and clears the flag. Normal hit
 * handling then runs either way.
 */
using UnityEngine;

using com.lanbenex.fps.AI.Projectiles;


    public class BossHitZone : HitZone
    {
       
        private BossPartsStates m_BossPartsStates;
        protected bool m_TakeDownOnDamage;
        
        public BossPartsStates BossPartsStates {
            get {
                // Resolved on first access and cached for later hits.
                if(m_BossPartsStates == null) { 
                    m_BossPartsStates = gameObject.GetFirstComponentUpward<BossPartsStates>();  
                }
                return m_BossPartsStates;
            }
        }

        public bool TakeDownOnDamage {
            get { return m_TakeDownOnDamage; }
            set { if (m_TakeDownOnDamage != value) { m_TakeDownOnDamage = value; } }
        }


        #region Overrides
        public override void OnProjectileHit(Projectile proj, HitInfo hit) {
            if (TakeDownOnDamage) {
                BossPartsStates.TakeDown();
                TakeDownOnDamage = false;
            }
            base.OnProjectileHit(proj, hit);
        }
        #endregion
       


}
