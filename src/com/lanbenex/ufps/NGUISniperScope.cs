/*
 * Shows a scope overlay with a localized label while either scope mode is on, and plays a sound
 * when entering one. Start registers with the player handler once initialized and sets the
 * overlay's initial visibility. OnEnable and OnDisable are emptied, so Start is the only place
 * registration happens and it is kept while the object is disabled. Scope1 uses the first label
 * key, Scope2 the second, and the button sends NextScope.
 */
using UnityEngine;
using DG.Tweening;

namespace com.lanbenex.ufps {
    public class NGUISniperScope : NGUIRegisterControl {
        public UILabel ScopeLabel;

        public string[] ScopeLabelStringKeys;

        protected GameObject m_GameObject;

        public AudioClip audio;

        protected override void Start()
        {
            base.Start();
            // This is assigned before the initialization check, so the handlers have an object
            // even when registration is skipped.
            m_GameObject = gameObject;
            if (!m_Initialized)
                return;
            player.Register(this);
            if (player.Scope1.Active || player.Scope2.Active)
            {
                NGUIUtility.SetActive_Alpha(m_GameObject, true, 0.3f);
            }
            else
            {
                // A duration of 0 hides the overlay at once instead of fading it.
                NGUIUtility.SetActive_Alpha(m_GameObject, false, 0);
            }
        }
        
        protected override void OnEnable() { }
        protected override void OnDisable() { }

        protected virtual void OnStart_Scope2()
        {
            NGUIUtility.SetActive_Alpha(m_GameObject, true, 0.3f);
            // ScopeLabelStringKeys needs at least two entries, because index 1 is read here.
            ScopeLabel.text = Localization.Get(ScopeLabelStringKeys[1]);
            Messenger.Broadcast<AudioClip>("PlayAudioEffect", audio);
        }

        protected virtual void OnStop_Scope2()
        {
            NGUIUtility.SetActive_Alpha(m_GameObject, false, 0.3f);
        }

        protected virtual void OnStart_Scope1()
        {
            NGUIUtility.SetActive_Alpha(m_GameObject, true, 0.3f);
            ScopeLabel.text = Localization.Get(ScopeLabelStringKeys[0]);
            Messenger.Broadcast<AudioClip>("PlayAudioEffect", audio);
        }

        protected virtual void OnStop_Scope1()
        {
            NGUIUtility.SetActive_Alpha(m_GameObject, false, 0.3f);
        }

        public virtual void OnScopeButtonClicked()
        {
            player.NextScope.Send();
        }
    }

}
