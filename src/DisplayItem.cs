/*
 * Runs a pooled display object through spawn, spin, rise and despawn, but only when a
 * GameController exists at spawn time. OnSpawned looks up the target position, then plays the clip
 * and spawns the effect, and starts a rotation tween. When the rotation completes, DoUpTween
 * starts, and when the rise completes, DespawnSelf returns the object to the monster pool.
 * OnDespawned returns the spawned effect to the effect pool.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class DisplayItem : MonoBehaviour
{
	public Transform Effect;
	public Vector3 EffectOffSet;
	public AudioClip AudioClip;
	protected Transform effectInstance;
	
	private Tween rotateTween;
	private Tween upTween;
	private Vector3 direction;
	/// <summary>
	/// Vector3.zero means the target has not been looked up yet, so a target placed exactly at the
	/// world origin is looked up again on every spawn.
	/// </summary>
	private Vector3 playerPosition = Vector3.zero;

	public Transform Transform
	{
		get;
		protected set;
	}

	private void Awake()
	{
		Transform = transform;
	}

	private void Start() 
	{
		if (playerPosition == Vector3.zero)
		{
			playerPosition = GameController.Instance.AllPositions["Target"].position;
		}
	}

	public void OnSpawned()
	{
        if (GameController.Instance)
        {
            // The pool calls OnSpawned before Start on the first spawn, so the target is looked up
            // here first.
            Start();
            DoRotateTween();
            SpawnEffect();
        }
	}

	public void OnDespawned()
	{
		DespawnEffect();
	}

	public void SpawnEffect()
	{
		if (AudioClip != null)
        {
            Messenger.Broadcast<AudioClip>("PlayAudioEffect", AudioClip);
        }

		if (Effect != null)
		{
			effectInstance = PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Spawn(Effect, Transform.position + EffectOffSet, Transform.rotation);
		}
	}

	public void DespawnEffect()
	{
		if (effectInstance != null)
		{
			PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Despawn(effectInstance);
		}
	}
	
	private void DoRotateTween()
	{
		direction = playerPosition - Transform.position;
		direction.y = 0;
		// Acos only gives 0 to 180 degrees, so the sign is taken from x. For example, a direction
		// of (-1, 0, 1) gives 45, which becomes -45.
		float angle = Mathf.Acos(Vector3.Dot(Vector3.forward.normalized, direction.normalized)) * Mathf.Rad2Deg;
		if ( direction.x < 0)
		{
			angle *= -1;
		}
		
		// Turning to 720 plus the angle makes two full spins over 5 seconds and ends facing the
		// target.
		rotateTween = Transform.DORotate(new Vector3(0, 720 + angle, 0), 5f, RotateMode.FastBeyond360).SetEase(Ease.Linear);
		
		rotateTween.OnComplete(DoUpTween);
		rotateTween.OnKill(() =>
		{
			rotateTween = null;
		});
	}

	private void DoUpTween()
	{
		upTween = Transform.DOMove(Transform.position + new Vector3(0f, 4f, 0f), 0.8f).SetEase(Ease.Linear);
		upTween.OnComplete(DespawnSelf);
		upTween.OnKill(() => 
		{
			upTween = null;
		});

	}

	private void DespawnSelf()
	{
		// An object that is already inactive is not despawned a second time.
		if (gameObject.activeSelf)
		{
			PoolManager.Pools["POOL_MONSTERS"].Despawn(Transform);
		}
	}
}
