/*
 * Keeps the running combo count as a scene singleton, mirrors it into the PlayMaker global int
 * GAMING_COMBO, and plays a sound at every tenth combo from 10 to 90. Raising Combo restarts a
 * 10-second countdown. Update runs the countdown down with TimeManager's delta time and sets Combo
 * to 0 when it runs out. Lowering Combo changes the value but leaves the countdown running.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

public class ComboManager : MonoBehaviour {
    protected const float COMBO_DURATION = 10f;

    /// <summary>
    /// Holds the first instance to wake. Any later instance destroys its own GameObject in Awake.
    /// </summary>
    protected static ComboManager m_Instance;
    protected int m_Combo;
    protected FsmInt m_GAMING_COMBO;
    protected float m_Combo_Reset_Duration;

    public List<AudioClip> audioList = new List<AudioClip>();

    public static ComboManager Instance {
        get { return m_Instance;  }
    }

    public int Combo {
        get { return m_Combo;  }
        set {
            if (m_Combo != value) {
                if (m_Combo < value) {
                    // Only an increase restarts the timer. For example, going from 4 to 5 resets
                    // it to 10 s, while going from 5 to 3 keeps whatever time remains.
                    m_Combo_Reset_Duration = COMBO_DURATION;
                }
                m_Combo = value;
                GAMING_COMBO.Value = m_Combo;
                
                // Runs on every change, including the reset to 0, but only the values 10, 20, up
                // to 90 match a case.
                PlayComboAudio(m_Combo);
            }
        }
    }

    protected FsmInt GAMING_COMBO {
        get {
            if (m_GAMING_COMBO == null) {
                // Looked up on first use and cached, so later sets reuse the same FsmInt.
                m_GAMING_COMBO = FsmVariables.GlobalVariables.GetFsmInt("GAMING_COMBO");     
            }
            return m_GAMING_COMBO;
        }
    }

    protected void Awake() {
        if (m_Instance == null) {
            m_Instance = this;
        }
        else {
            Destroy(gameObject);
        }
    }

    protected void Update() {
        if (m_Combo_Reset_Duration > 0) {
            m_Combo_Reset_Duration -= TimeManager.DeltaTime(false);
            if (m_Combo_Reset_Duration <= 0) {
                // Going through the property sets GAMING_COMBO to 0 as well. The countdown is not
                // restarted because 0 is lower than the old value.
                Combo = 0;
            }
        }
    }

    private void PlayComboAudio(int combo) {
        // The clip index is combo/10 - 1, so combo 30 plays audioList[2]. The list needs nine
        // clips for every case to find one.
        switch(combo) {
            case 10:
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", audioList[0]);
                break;
            case 20:
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", audioList[1]);
                break;
            case 30:
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", audioList[2]);
                break;
            case 40:
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", audioList[3]);
                break;
            case 50:
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", audioList[4]);
                break;
            case 60:
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", audioList[5]);
                break;
            case 70:
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", audioList[6]);
                break;
            case 80:
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", audioList[7]);
                break;
            case 90:
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", audioList[8]);
                break;
        }
    }
}
