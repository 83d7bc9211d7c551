/*
 * Shows a pulsing low-health overlay and plays a looping heartbeat sound. Every fifth frame,
 * Update computes the player's health fraction from GameController. When the fraction is above 0
 * and below 0.2, Update enables the alpha tween once and broadcasts a loop-start message.
 * Otherwise it hides the texture, disables the tween and broadcasts a loop-stop message.
 */
using UnityEngine;

public class HeartBeatController : MonoBehaviour {

	public static	   HeartBeatController Instance { get; private set; }

	public AudioClip    audioEffect;
	
	UITexture           texture;
	TweenAlpha          tweenAlpha;
	float               hpRate;

	void Awake () {
		Instance    = this;
		texture     = GetComponent<UITexture>();
		tweenAlpha  = GetComponent<TweenAlpha>();
    }

	void Start () 
	{
		texture.alpha = 0.0f;
		tweenAlpha.enabled = false;
	}
	
	void Update () 
	{
		//if we don't check things every frame it will better to performance
		if(Time.frameCount%5 == 0)
		{
			hpRate = GameController.Instance.Player.Health.Get()/GameController.Instance.PlayerMaxHealth;
			
			// Example: 15 of 100 health gives 0.15, which starts the beat; 0 health gives 0, which
			// stops it.
			if(hpRate > 0.0f && hpRate < 0.2f)
			{
				if(!tweenAlpha.enabled)
				{
					tweenAlpha.enabled = true;
					StartHeartBeatAudio();
				}
			}
			else
			{
				texture.alpha = 0.0f;
				tweenAlpha.enabled = false;
				
				StopHeartBeatAudio();
			}
		}
	}
	
	public void StartHeartBeatAudio()
	{
		if(audioEffect != null)
		{
			Messenger.Broadcast<AudioClip>("PlayAudioEffectLoop", audioEffect);
		}
	}
	
	public void StopHeartBeatAudio()
	{
		if(audioEffect != null)
		{
			Messenger.Broadcast<AudioClip>("StopAudioEffectLoop", audioEffect);
		}
	}
}
