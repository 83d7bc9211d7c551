/*
 * Plays background music and sound effects from one persistent object, driven mostly by Messenger
 * events registered in Awake and removed in OnDestroy. Assigning a new BGM only raises a flag.
 * Update then fades the music source down, swaps the clip while it is silent and fades back up.
 * One-shot and looping effects are spawned from a pooled template source and tracked per clip in
 * two dictionaries, so replaying a clip stops its earlier instance. A child AudioListener can be
 * repositioned by message.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class AudioController : MonoBehaviour
{
    public static AudioController Instance
    {
        get
        {
            return Singleton<AudioController>.Instance;
        }
    }

    /// <summary>
    /// Muted means the NGUI sound volume is exactly 0, so any other stored volume reads as unmuted.
    /// Setting it writes 0 or 1 there, and also to AudioListener.volume when Instance is not null.
    /// </summary>
    public static bool Mute
    {
        get
        {
            return NGUITools.soundVolume == 0;
        }

        set
        {
            if (value)
            {
                NGUITools.soundVolume = 0f;
                if (Instance != null)
                {
                    AudioListener.volume = 0;
                }
            }
            else
            {
                NGUITools.soundVolume = 1f;
                if (Instance != null)
                {
                    AudioListener.volume = 1;
                }
            }
        }
    }

    public AudioClip BGM
    {
        get
        {
            return this.bgm;
        }

        // Assigning the same clip does nothing. Any different clip, null included, sets
        // shouldChangeBGM so that Update starts the fade and swap.
        private set
        {
            if (this.bgm != value)
            {
                this.shouldChangeBGM = true;
                this.bgm = value;
            }
        }
    }
    
    void Awake()
    {
        // A second controller destroys only this component, not its GameObject, and returns before
        // creating sources or registering any message handlers.
        if (Instance != this)
        {
            Destroy(this);
            return;
        }

        this._gameObject = this.gameObject;
        this._transform = this.transform;
        
        AudioListener.volume = NGUITools.soundVolume;

        this.mListener = new GameObject("Listener").AddComponent<AudioListener>();
        this.m_ListenerTransform = this.mListener.transform;
        this.m_ListenerTransform.parent = this._transform;

        DontDestroyOnLoad(this._gameObject);

        this.InitBGMAudioSource();
        this.InitTemplateAudioSource();

		this.loopSource.Clear();

        // Handlers are paired with broadcasts by message name and type arguments. OnDestroy
        // removes the same seven pairs.
        Messenger.AddListener<AudioClip>("PlayBGM", this.PlayBGM);
        Messenger.AddListener<AudioClip,Vector3,Quaternion>("PlayAudioEffectAt", this.PlayAudioEffectAt);
        Messenger.AddListener<AudioClip>("PlayAudioEffect", this.PlayAudioEffect);
        Messenger.AddListener<Vector3,Quaternion>("AudioController_SetListenerPositionAndRotation", this.SetListenerPositionAndRotation);
        Messenger.AddListener("StopAllAudioEffect", this.StopAllAudioEffect);
		Messenger.AddListener<AudioClip>("PlayAudioEffectLoop", this.PlayAudioEffectLoop);
		Messenger.AddListener<AudioClip>("StopAudioEffectLoop", this.StopAudioEffectLoop);
    }

    public void OnDestroy()
    {
		this.loopSource.Clear();

        Messenger.RemoveListener<AudioClip>("PlayBGM", this.PlayBGM);
        Messenger.RemoveListener<AudioClip,Vector3,Quaternion>("PlayAudioEffectAt", this.PlayAudioEffectAt);
        Messenger.RemoveListener<AudioClip>("PlayAudioEffect", this.PlayAudioEffect);
        Messenger.RemoveListener<Vector3,Quaternion>("AudioController_SetListenerPositionAndRotation", this.SetListenerPositionAndRotation);
        Messenger.RemoveListener("StopAllAudioEffect", this.StopAllAudioEffect);
		Messenger.RemoveListener<AudioClip>("PlayAudioEffectLoop", this.PlayAudioEffectLoop);
		Messenger.RemoveListener<AudioClip>("StopAudioEffectLoop", this.StopAudioEffectLoop);
    }

    private void InitBGMAudioSource()
    {
        this.bgmAudioSource = new GameObject("BGM Source").AddComponent<AudioSource>();
        this.bgmAudioSource.transform.parent = this._transform;
        this.bgmAudioSource.loop = true;
    }

    private void InitTemplateAudioSource()
    {
        // The template is never played itself; spawned copies start from it as non-looping sources
        // with minDistance 20.
        this.template = new GameObject("effect source").AddComponent<AudioSource>();
        this.template.transform.parent = this._transform;
        this.template.loop = false;
        this.template.minDistance = 20;
        // PlayAudioEffectAt and PlayAudioEffectLoop look up this pool by the same name, so it must
        // exist before either runs, which the order in Awake guarantees.
        var pool = PathologicalGames.PoolManager.Pools.Create("AUDIO_EFFECT");
        pool.dontDestroyOnLoad = true;
        pool.dontReparent = false;
    }

	
	
    public void SetListenerPosition(Vector3 pos)
    {
        this.m_ListenerTransform.position = pos;
    }

    public void SetListenerRotation(Quaternion rotation)
    {
        this.m_ListenerTransform.rotation = rotation;
    }

	
    public void SetListenerPositionAndRotation(Vector3 pos, Quaternion rotation)
    {
        this.SetListenerPosition(pos);
        this.SetListenerRotation(rotation);
    }

    public void PlayBGM(AudioClip clip)
    {
        if (this.bgmAudioSource != null)
        {
            this.BGM = clip;
        }
    }

    public void PlayAudioEffect(AudioClip clip)
    {
        this.PlayAudioEffectAt(clip, Vector3.zero, Quaternion.identity);
    }

    public void PlayAudioEffectAt(AudioClip clip, Vector3 position, Quaternion rotation)
    {
        if (this.template != null)
        {
			// Only one one-shot source is kept per clip. An existing one is stopped and its entry
			// dropped first, so the Add below never meets a duplicate key.
			if(this.normalSource.ContainsKey(clip))
			{
				this.normalSource[clip].Stop();
				this.normalSource.Remove(clip);
			}

            var source = PathologicalGames.PoolManager.Pools["AUDIO_EFFECT"].Spawn(this.template, position, rotation, this.transform);
            source.clip = clip;
            source.loop = false;
            source.Play();
			this.normalSource.Add(clip,source);
        }
    }
	
	/// <summary>
	/// Stops every tracked one-shot source but keeps their entries. Looping sources are not
	/// touched. The null check skips sources whose objects were destroyed.
	/// </summary>
	public void StopAllAudioEffect()
	{
		foreach(var item in this.normalSource)
		{
			if(item.Value != null)
			{
				item.Value.Stop();
			}
		}
		
	}

	public void PlayAudioEffectLoop(AudioClip clip)
	{
		if(this.template != null)
		{
			// Uses the same per-clip replace rule as one-shots but a separate dictionary, so a
			// clip can play once and loop at the same time.
			if(this.loopSource.ContainsKey(clip))
			{
				this.loopSource[clip].Stop();
				this.loopSource.Remove(clip);
			}

			var source = PathologicalGames.PoolManager.Pools["AUDIO_EFFECT"].Spawn(this.template, Vector3.zero, Quaternion.identity, this.transform);
			source.clip = clip;
			source.loop = true;
			source.Play();
            this.loopSource.Add (clip, source);
		}
	}

	/// <summary>
	/// The entry is kept after stopping; the next PlayAudioEffectLoop for this clip stops it again
	/// and replaces it. Unknown clips are ignored.
	/// </summary>
	public void StopAudioEffectLoop(AudioClip clip)
	{
        if(this.loopSource.ContainsKey(clip))
		{
            this.loopSource[clip].Stop();
		}
	}

    void Update()
    {
        if (this.shouldChangeBGM && this.bgmAudioSource != null)
        {
            // Only one transition runs at a time. A BGM change during a running tween just updates
            // bgm, and the callback reads BGM when it fires, so the latest clip wins.
            if (this.bgmTween == null || !this.bgmTween.IsActive())
            {
                // Fades from the current volume to 0 over 0.3 s, then yoyos back over another 0.3
                // s. The step callback swaps clips only while a change is pending. SetUpdate(true)
                // keeps it running when Time.timeScale is 0, and OnKill clears the reference so a
                // later change can start a new tween.
                this.bgmTween = this.bgmAudioSource.DOFade(0, 0.3f).OnStepComplete(() =>
                    {
                        if (this.shouldChangeBGM)
                        {
                            this.bgmAudioSource.Stop();
                            this.bgmAudioSource.clip = this.BGM;
                            this.bgmAudioSource.Play();
                            this.shouldChangeBGM = false;
                        }
                    })
                    .SetLoops(2, LoopType.Yoyo)
                    .OnKill(() =>
                        {
                            this.bgmTween = null;
                        })
                    .SetUpdate(true)
                    ;
                this.bgmTween.timeScale = 1.0f;
            }
        }
    }

    // Private Fields
    private AudioListener mListener;
	/// <summary>
	/// Loop entries are removed only when the same clip is looped again; this dictionary is also
	/// cleared in Awake and OnDestroy.
	/// </summary>
	private Dictionary<AudioClip, AudioSource> loopSource = new Dictionary<AudioClip, AudioSource>();
    private Dictionary<AudioClip, AudioSource> normalSource = new Dictionary<AudioClip, AudioSource>();
    private Transform m_ListenerTransform;
    private GameObject _gameObject;
    private Transform _transform;
    private AudioSource bgmAudioSource;
    private bool shouldChangeBGM;
    private AudioClip bgm;

    protected AudioSource template;

    protected Tween bgmTween;
}
