/*
 * Registers the control with the player event handler on enable and unregisters it on disable.
 * Registration is skipped until the base class reports it is initialized.
 */
using UnityEngine;

namespace com.lanbenex.ufps {  
    public class NGUIRegisterControl : NGUIControl {
        protected override void OnEnable() {
            if (!m_Initialized)
                return;
            //register this player event acceptor
            
            player.Register(this);
        }
        protected override void OnDisable() {
            player.Unregister(this);
        }
    }

}
