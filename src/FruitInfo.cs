/*
 * Moves a pooled thrown object along a path of at least three points. DoThrow starts the path
 * tweens, plus a spin unless the object is a bird. At the path end, ApplyDamage reports a miss for
 * plain fruit and despawns at the end of the frame. OnDespawned kills the tweens, spawns an
 * explosion and plays audio. While spawned, the TimeManager callback keeps every live tween at
 * TimeManager.TimeScale. Update triggers a single slow-time near the last point.
 */
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class FruitInfo : MonoBehaviour
{
	protected Transform m_Transform;
	private List<Vector3> path;
	private float damage;
	private Tween pathTween;
	private Tween pathTween2;
	private Tween rotateTween;
	public AudioClip effectAudio;
	
	private ParticleSystem ExplosionPrefab;
	private bool isSlow;
	private Vector3 position;
	private FruitData fuitData;
	
	public FruitData CurrentFruitData
	{
		get { return fuitData; }
		set { fuitData = value; }
	}

	private bool isBird;

	private bool isItem;

	private FruitDamageableComponent damageHandler;
	
	private void Awake()
	{
		m_Transform = transform;
		// The object's kind comes from its name prefix.
		isBird = m_Transform.name.StartsWith("fruit0");
		isItem = m_Transform.name.StartsWith("starbox");
		damageHandler = GetComponent<FruitDamageableComponent>();
		
		if (isBird)
		{
			ExplosionPrefab = GamingResourceManager.Load<ParticleSystem>("Weapons/_Effects/Explosion_starbox");
		}
		else if (isItem)
		{
			ExplosionPrefab = GamingResourceManager.Load<ParticleSystem>("Weapons/_Effects/Explosion_starbox");
		}
		else
		{
			// Other objects pick their explosion asset by the first six characters of the name, so
			// the name needs at least six.
			ExplosionPrefab = GamingResourceManager.Load<ParticleSystem>("Weapons/_Effects/Explosion_" + m_Transform.name.Substring(0, 6));
		}
	}

	private void Update()
	{
		// The check runs every fifth frame and fires at most once per throw, because isSlow is
		// cleared.
		if (Time.frameCount % 5 == 0 && isSlow && Vector3.Distance(m_Transform.position, path[2]) < 13f)
		{
			isSlow = false;
			TimeManager.SlowTime(0.2f, 1, true);
		}
	}
	
	private void OnSpawned()
	{
		TimeManager.Callback += OnTimeScaleChange;
	}

	private void OnDespawned()
	{
		TimeManager.Callback -= OnTimeScaleChange;
		if (pathTween != null) { pathTween.Kill(); }
		if (pathTween2 != null) { pathTween2.Kill(); }
		if (rotateTween != null) { rotateTween.Kill(); }
		
		PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Spawn(ExplosionPrefab, m_Transform.position, m_Transform.rotation);
		
        if (effectAudio != null)
        {
            Messenger.Broadcast<AudioClip>("PlayAudioEffect", effectAudio);
        }
	}

	private void OnTimeScaleChange()
	{
		if (pathTween != null && pathTween.IsActive())
		{
			pathTween.timeScale = TimeManager.TimeScale;
		}
		if (pathTween2 != null && pathTween2.IsActive())
		{
			pathTween2.timeScale = TimeManager.TimeScale;
		}
		if (rotateTween != null && rotateTween.IsActive())
		{
			rotateTween.timeScale = TimeManager.TimeScale;
		}
	}

	public void DoThrow(List<Vector3> movePath, float attack, bool isSlowCamera)
	{
		path = movePath;
		this.damage = attack;
		// A null path keeps isSlow false, so Update never reads path.
		isSlow = isSlowCamera && path != null;
		if (path == null)
		{
			return;
		}
		// Old tweens are killed so that a new throw does not stack motions.
		if (pathTween != null) { pathTween.Kill(); }
		if (pathTween2 != null) { pathTween2.Kill();}
		if (rotateTween != null) { rotateTween.Kill(); }
		
		// When the start and end are within 1 unit, the object goes out to path[1] easing out,
		// then NextTween returns it to path[2] easing in.
		if (Vector3.Distance(path[0], path[2]) < 1f)
		{
			pathTween = m_Transform.DOPath(new Vector3[] { path[0], path[1] }, 5f, PathType.CatmullRom, PathMode.Full3D, 5).SetSpeedBased(true).SetEase(Ease.OutSine).OnComplete(NextTween).OnKill(() => 
			{
				pathTween = null;
			});
		}
		else if (isBird)
		{
			// Because the tween is speed based, the random 4 to 6 is units per second, not a
			// duration.
			pathTween = m_Transform.DOPath(path.ToArray(), Random.Range(4f, 6f), PathType.CatmullRom, PathMode.Full3D, 5).SetLookAt(1f).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(ApplyDamage).OnKill(() => 
			{
				pathTween = null;
			});
		}
		else
		{
			pathTween = m_Transform.DOPath(path.ToArray(), Random.Range(4f, 6f), PathType.CatmullRom, PathMode.Full3D, 5).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(ApplyDamage).OnKill(() => 
			{
				pathTween = null;
			});
		}
		pathTween.timeScale = TimeManager.TimeScale;
		
		if (!isBird)
		{
			// The spin is an endless incremental z turn, one full turn every 5 seconds.
			rotateTween = m_Transform.DORotate(new Vector3(0, 0, 360), 5, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).OnKill(() => 
			{
				rotateTween = null;
			});
			rotateTween.timeScale = TimeManager.TimeScale;
		}
	}
	
	private void NextTween()
	{
		pathTween2 = m_Transform.DOPath(new Vector3[] { path[1], path[2] }, 5f, PathType.CatmullRom, PathMode.Full3D, 5).SetSpeedBased(true).SetEase(Ease.InSine).OnComplete(ApplyDamage).OnKill(() => 
		{
			pathTween2 = null;
		});
		pathTween2.timeScale = TimeManager.TimeScale;
	}

	protected void ApplyDamage()
	{
		if (!isBird && !isItem)
		{
			FruitManager.Instance.MissHitFruit(damageHandler);
		}
		// Coroutines cannot start on an inactive object.
		if (gameObject.activeSelf)
		{
			StartCoroutine("Despawn");
		}
	}

	private IEnumerator Despawn()
	{
		yield return new WaitForEndOfFrame();
		PoolManager.Pools["POOL_MONSTERS"].Despawn(m_Transform);
	}
}
