/*
 * Drives a boss through an ordered list of part states, each of which highlights one randomly
 * picked weak part. Setting CurrentStateSequenceIndex ends the old state's part before starting
 * the new one. Starting tweens the part's rim materials to a highlight and pulses them, turns on
 * extra damage and take-down on its hit zones, places a HUD marker on each zone and slows time.
 * Ending fades the rim back, restores the zones, stands the boss up and clears all markers.
 * TakeDown and ResumeFromTakeDown pause and restore the boss's FSM move and attack components
 * around the take-down animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using PathologicalGames;

[ExecuteInEditMode]
public class BossPartsStates : MonoBehaviour {
    /// <summary>
    /// Each highlight or fade step lasts this long, and so does each half-cycle of the looping
    /// alpha pulse.
    /// </summary>
    const float TWEEN_DURATION = 0.5f; //default time for tweening colored material for parts

    [System.Serializable]
    public class PartState {
        /// <summary>
        /// Entries are matched against PartColliderMaterial.part. An id with no matching entry
        /// still counts as chosen but changes no materials, zones or time scale.
        /// </summary>
        public int[] randomPart;                  // randomly choose one-of-group from current container

        public float nextStateConditionHP;        // when HP reach this number, goes on to next state
        public float nextStateConditionDuration;  // how long will it stay at this state, 0 means stay forever
        [System.NonSerialized]
        public int currentPartIndex = 0;

        public float takeDownDuration = 3;        // how long will it stay "take down" state if this state is the killing blow part
    }

    [System.Serializable]
    public class PartColliderMaterial {
        public int part = -1;                      // Part defined for defining "colored material" that can be highlighted together on collider enter

        public BossHitZone[] damageAbleParts;
        public float damageAblePartDamageModifier = 2;       // boost damage of parts that has been damaged

        /// <summary>
        /// Positions in the renderer's materials array whose _RimPower and _RimColor are tweened.
        /// An empty array skips the tween, but the zone changes and time slow still apply.
        /// </summary>
        public int[] highLightMaterialsIndex;
        public float highLightMaterialRimPower = 0.5f;
        public Color highLightMaterialRimColor = new Color(1, 0, 0, 0.5f);

        /// <summary>
        /// Highlight or fade sequence currently tied to this part. Its own OnKill callback sets it
        /// back to null.
        /// </summary>
        public Sequence tweenSequence;
        [System.NonSerialized]
        public Color currentMaterialRimColor;


        /// <summary>
        /// Both values are passed to TimeManager.SlowTime when this part's state starts.
        /// </summary>
        public float slowPercent = 1;
        public float slowModeDuration = 2;
    }

    [SerializeField]
    PartState[] partStateSequence;

    [SerializeField]
    PartColliderMaterial[] partColliderMaterials;

    [SerializeField]
    MonsterInfo monsterInfo;

    [SerializeField]
    Transform highLightUIprefab;

    protected Animator _animator;
    public Animator Animator {
        // Fetched lazily on first use and cached.
        get {
            if(_animator == null) {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    [SerializeField]
    Renderer renderer;

    /// <summary>
    /// Enabled flags of the FSM move and attack components as they were when TakeDown ran;
    /// ResumeFromTakeDown writes them back.
    /// </summary>
    bool cachedMoveState = false;
    bool cachedAttackState = false;

    bool isTakeDown = false;

    [SerializeField]
    float defaultDamageAblePartDamageModifier = 0.5f;
    [SerializeField]
    float defaultMaterialRimPower = 5;
    [SerializeField]
    Color defaultMaterialRimColor = new Color(1, 1, 1, 0.5f);

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// -1 means no state has started yet. The first assignment always differs from it, so it always
    /// runs.
    /// </summary>
    int currentStateSequenceIndex = -1;
    public int CurrentStateSequenceIndex {
        get { return currentStateSequenceIndex;  }
        set {
            // Setting the same index again returns early, so the running part is neither restarted
            // nor re-rolled.
            if(currentStateSequenceIndex == value) {
                return;
            }

            int deactivePartState = currentStateSequenceIndex;

            // Clamped to 0..Length inclusive. For example, with 3 states, setting 7 gives 3, which
            // ends the current part and starts none; a negative value gives 0.
            currentStateSequenceIndex = Mathf.Clamp(value, 0, partStateSequence.Length);
            // The old part is ended before the new one starts. DoEndPartState calls HideAllHights,
            // which would despawn the new part's markers if it ran second.
            if(deactivePartState >= 0 && deactivePartState < partStateSequence.Length && partStateSequence[deactivePartState].randomPart.Length > 0) {
                DoEndPartState(partStateSequence[deactivePartState].randomPart[partStateSequence[deactivePartState].currentPartIndex]);
            }
            // A state with an empty randomPart starts and ends nothing, but its takeDownDuration
            // still applies in TakeDown.
            if(currentStateSequenceIndex < partStateSequence.Length && partStateSequence[currentStateSequenceIndex].randomPart.Length > 0) {
                // Random.Range with int arguments excludes the upper bound, so this picks an index
                // from 0 to Length-1.
                partStateSequence[currentStateSequenceIndex].currentPartIndex = Random.Range(0, partStateSequence[currentStateSequenceIndex].randomPart.Length);
                DoStartPartState(partStateSequence[currentStateSequenceIndex].randomPart[partStateSequence[currentStateSequenceIndex].currentPartIndex]);
            }
        }
    }

    /// <summary>
    /// HP threshold of the current state, or 0 once the index reaches Length. Nothing in this class
    /// compares it against HP.
    /// </summary>
    public float NextStateConditionHP {
        get {
            if(CurrentStateSequenceIndex < partStateSequence.Length) {
                return partStateSequence[CurrentStateSequenceIndex].nextStateConditionHP;
            }
            return 0;
        }
    }

    /// <summary>
    /// Returns 0 both for a state set to stay forever and for an index past the last state, so a
    /// caller cannot tell the two apart from this value.
    /// </summary>
    public float NextStateConditionDuration {
        get {
            if(CurrentStateSequenceIndex < partStateSequence.Length) {
                return partStateSequence[CurrentStateSequenceIndex].nextStateConditionDuration;
            }
            return 0;
        }
    }

    /// <summary>
    /// Applies one part's highlight. It finds the part's PartColliderMaterial; if there is none, it
    /// does nothing.
    /// </summary>
    private void DoStartPartState(int part) {
        PartColliderMaterial pcm = System.Array.Find(partColliderMaterials, p => {
            return p.part == part;
        });

        if(pcm != null) {
            if(renderer != null && pcm.highLightMaterialsIndex.Length > 0) {
                Material[] mats = renderer.materials;

                // Resets the colour start point so every highlight begins from the default colour,
                // even if an earlier fade back stopped partway.
                pcm.currentMaterialRimColor = defaultMaterialRimColor;

                if(pcm.tweenSequence != null) {
                    // The previous state may have picked this part too and still tween it back; its
                    // kill callback would later drop the reference to the new sequence.
                    pcm.tweenSequence.Kill(false);
                }

                // Rim power and rim colour tween together to the highlight values, then the
                // colour's alpha pulses toward 1 and back in a yoyo loop. 1000 loops of 0.5 s keep
                // the pulse going for about 500 s unless the state ends first.
                pcm.tweenSequence = DOTween.Sequence();
                pcm.tweenSequence
                    .Append(
                        DOTween.To(
                            () => { return defaultMaterialRimPower; },
                            x => {
                                for(int i = pcm.highLightMaterialsIndex.Length; i > 0; ) {
                                    i--;
                                    if(mats.Length > i) {
                                        mats[pcm.highLightMaterialsIndex[i]].SetFloat("_RimPower", x);
                                    }
                                }
                            },
                            pcm.highLightMaterialRimPower, TWEEN_DURATION)
                     )
                    .Join(
                        DOTween.To(
                            () => { return pcm.currentMaterialRimColor; },
                            x => {
                                pcm.currentMaterialRimColor = x;
                                for(int i = pcm.highLightMaterialsIndex.Length; i > 0; ) {
                                    i--;
                                    if(mats.Length > i) {
                                        mats[pcm.highLightMaterialsIndex[i]].SetColor("_RimColor", x);
                                    }
                                }
                            },
                            pcm.highLightMaterialRimColor, TWEEN_DURATION)
                    )
                    .Append(
                        DOTween.ToAlpha(
                            () => {
                                return pcm.currentMaterialRimColor;
                            },
                            x => {
                                pcm.currentMaterialRimColor = x;
                                for(int i = pcm.highLightMaterialsIndex.Length; i > 0; ) {
                                    i--;
                                    if(mats.Length > i) {
                                        mats[pcm.highLightMaterialsIndex[i]].SetColor("_RimColor", x);
                                    }
                                }
                            },
                            1, TWEEN_DURATION)
                        .SetLoops(1000, LoopType.Yoyo)
                    )
                    .OnKill(() => {      // incase gameObject.SetActive(false) cause this animation to be idle
                        pcm.tweenSequence = null;
                    });
            }

            for(int i = pcm.damageAbleParts.Length; i > 0;) {
                i--;
                // Every zone of the part gets the boosted damage modifier and the take-down
                // trigger, and each gets its own HUD marker.
                pcm.damageAbleParts[i].DamageModifier = pcm.damageAblePartDamageModifier;
                pcm.damageAbleParts[i].TakeDownOnDamage = true;

                ShowHighLightAt(pcm.damageAbleParts[i].transform);
            }

            // Runs whenever a matching entry exists, even when there is no renderer or material to
            // tween.
            TimeManager.SlowTime(pcm.slowPercent, pcm.slowModeDuration, true);
        }
    }

    /// <summary>
    /// Undoes DoStartPartState for one part: it fades the rim back, returns the zones to the
    /// default modifier, ends any take-down, and despawns the markers.
    /// </summary>
    private void DoEndPartState(int part) {
        PartColliderMaterial pcm = System.Array.Find(partColliderMaterials, p => {
            return p.part == part;
        });

        if(pcm != null) {
            if(pcm.tweenSequence != null) {
                // Stops the looping highlight so that the fade back is the only tween writing to
                // these materials.
                pcm.tweenSequence.Kill(false);
            }

            if(renderer != null  && pcm.highLightMaterialsIndex.Length > 0) {
                Material[] mats = renderer.materials;

                pcm.tweenSequence = DOTween.Sequence();
                pcm.tweenSequence
                    .Append(
                        DOTween.To(
                            () => { return pcm.highLightMaterialRimPower;  },
                            x => {
                                for(int i = pcm.highLightMaterialsIndex.Length; i > 0; ) {
                                    i--;
                                    if(mats.Length > i) {
                                        mats[pcm.highLightMaterialsIndex[i]].SetFloat("_RimPower", x);
                                    }
                                }
                            },
                            defaultMaterialRimPower, TWEEN_DURATION)
                     )
                    .Join(
                        DOTween.To(
                            () => { return pcm.currentMaterialRimColor; },
                            x => {
                                pcm.currentMaterialRimColor = x;
                                for(int i = pcm.highLightMaterialsIndex.Length; i > 0; ) {
                                    i--;
                                    if(mats.Length > i) {
                                        mats[pcm.highLightMaterialsIndex[i]].SetColor("_RimColor", x);
                                    }
                                }
                            },
                            defaultMaterialRimColor, TWEEN_DURATION)
                    )
                    .OnKill(() => {      // incase gameObject.SetActive(false) cause this animation to be idle
                        pcm.tweenSequence = null;
                    });
            }

            for(int i = pcm.damageAbleParts.Length; i > 0;) {
                i--;
                pcm.damageAbleParts[i].DamageModifier = defaultDamageAblePartDamageModifier;
                pcm.damageAbleParts[i].TakeDownOnDamage = false;      // take down once determined no going back
            }

            // Leaving the state while the boss is down stands it back up.
            if(isTakeDown) {
                ResumeFromTakeDown();
            }
        }

        // Runs outside the null check, so markers are cleared even for a part with no matching
        // entry. It clears every tracked marker, not just this part's.
        HideAllHights();
    }

    /// <summary>
    /// Current state's takeDownDuration while the boss is down, and 0 otherwise.
    /// </summary>
    public float TakeDownDuration {
        get {
            return isTakeDown ? partStateSequence[CurrentStateSequenceIndex].takeDownDuration : 0;
        }
    }

    /// <summary>
    /// Skips everything when the current state's takeDownDuration is 0 or less, so the boss keeps
    /// moving and attacking, or when the boss is already down.
    /// </summary>
    public void TakeDown() {
        if(!isTakeDown && partStateSequence[CurrentStateSequenceIndex].takeDownDuration > 0) {
            // The current enabled flags are saved before being turned off, so ResumeFromTakeDown
            // restores whatever they were rather than simply true.
            cachedMoveState = monsterInfo.FSMMoveCompo.enabled;
            cachedAttackState = monsterInfo.FSMAttackCompo.enabled;

            monsterInfo.FSMMoveCompo.enabled = false;
            monsterInfo.FSMAttackCompo.enabled = false;

            Animator.SetTrigger("TakeDown");
            Animator.SetFloat("Speed", 0);

            isTakeDown = true;
        }
    }

    /// <summary>
    /// Has no isTakeDown check of its own. It always writes the cached flags back (both false until
    /// TakeDown first runs) and fires the recover trigger. DoEndPartState calls it only while the
    /// boss is down.
    /// </summary>
    public void ResumeFromTakeDown() {
        monsterInfo.FSMMoveCompo.enabled = cachedMoveState;
        monsterInfo.FSMAttackCompo.enabled = cachedAttackState;

        Animator.SetTrigger("RecoverFromTakeDown");

        isTakeDown = false;
    }

    /// <summary>
    /// Spawns a marker from the HUD pool under HUDRoot.go and points its UIFollowTarget at the
    /// zone. Each marker is tracked in highLights so that HideAllHights can return it.
    /// </summary>
    void ShowHighLightAt(Transform target) {
        if( highLightUIprefab != null) {
            Transform highLight = PoolManager.Pools["POOL_NGUI_HUD"].Spawn(highLightUIprefab, HUDRoot.go); ;
            highLights.Add(highLight);

            // Scale is set on every spawn instead of being taken from the pooled instance.
            highLight.localScale = Vector3.one;
            UIFollowTarget utFollow = highLight.GetComponent<UIFollowTarget>();
            utFollow.target = target;
        }
    }

    /// <summary>
    /// Markers spawned since the last HideAllHights, across all parts.
    /// </summary>
    List<Transform> highLights = new List<Transform>();
    void HideAllHights() {
        for(int i = highLights.Count; i > 0; ) {
            // Despawns back to front and then clears the list, so each tracked marker goes back to
            // the pool once.
            PoolManager.Pools["POOL_NGUI_HUD"].Despawn(highLights[--i]);
        }
        highLights.Clear();
    }
}
