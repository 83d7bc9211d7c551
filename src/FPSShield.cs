/*
 * A shield damage handler: the instance that last ran Awake is reachable through Shield. On each
 * hit while health is above zero it spawns a pooled hole effect at a random point inside the
 * rectangle between TopLeft and BottomRight, sets a material value from the remaining health and
 * shakes itself. Die plays the death sound through a broadcast and calls the shield toggle's
 * OnClick, and Update calls that OnClick whenever the player's Attack activity is active.
 * HPEffectRenderer must be assigned before Awake, which copies its material before base.Awake
 * runs.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using com.lanbenex.ufps;
using FullSerializer;

public class FPSShield : vp_DamageHandler {

	private static FPSShield instance;

	public Transform Transform{ get; private set;}

	public static FPSShield Shield{
		get{
			return instance;
		}
	}

	public bool isActived{
		get;
		private set;
	}

	// particle
	public ParticleSystem dankongParticle;

	public Transform dankongPrefab;

	public Transform BottomRight;
	public Transform TopLeft;

	// material
	public Renderer HPEffectRenderer;

	protected Material HPEffectMat;

	// weapon

	public int CurrentWeaponIndex;
	public float CurrentWeaponReloadDuration;
	public AudioClip CurrentWeaponReloadAudioClip;

	#region controller
	protected override void OnEnable ()
	{
		isActived = true;
		base.OnEnable ();

		// A shield that is enabled with no health left dies at once.
		if(CurrentHealth <= 0) {
			Die ();
		}
	}
	
	protected override void OnDisable ()
	{
		isActived = false;
		base.OnDisable ();
	}
	#endregion

	protected override void Awake ()
	{
		instance = this;
		Transform = transform;
		HPEffectMat = HPEffectRenderer.material;
		base.Awake ();
	}

	public override void Damage (float damage)
	{
		// Hits on a shield at zero health are ignored: no damage, no effect and no shake.
		if(CurrentHealth > 0) {
			base.Damage (damage);
			
			Vector3 point;
			point = new Vector3();
			point.z = TopLeft.position.z;
			// X runs from TopLeft to BottomRight and y from BottomRight to TopLeft, so the point
			// falls inside the rectangle at TopLeft's depth.
			point.x = Random.Range(TopLeft.position.x,BottomRight.position.x);
			point.y = Random.Range(BottomRight.position.y,TopLeft.position.y);
			Quaternion rot = Quaternion.Euler( TopLeft.eulerAngles.x, 0f, 0f);
			
			// With a particle system assigned, that is spawned. Otherwise the plain prefab is
			// spawned and spun by a random angle about its up axis.
			if(dankongParticle != null) {
				Transform cloned = PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Spawn( dankongParticle, point, rot).transform;
				cloned.parent = Transform;
			}else {
				Transform cloned = PoolManager.Pools["POOL_PROJECTILE_EFFECT"].Spawn(dankongPrefab,  point, rot);
				cloned.parent = Transform;
				cloned.Rotate( Vector3.up, Random.Range(0f,360f) );
			}
			
			// The value is health divided by max health after this hit. For example, 30 of 100
			// gives 0.3, and zero or less clamps to 0.01.
			HPEffectMat.SetFloat("_AlphaMount", Mathf.Clamp(
				CurrentHealth / MaxHealth , 0.01f, 1f ) );
			
			Transform.DOShakePosition( 0.3f, new Vector3(0.1f,0.05f,0f), 10 );
		}
	}
	
	public override void Die ()
	{
		Messenger.Broadcast<AudioClip, Vector3, Quaternion>("PlayAudioEffectAt", DeathSound, Transform.position, Transform.rotation );
		NGUIShieldToggle.Instance.OnClick();
	}

	protected virtual void Update()
	{
		if(NGUIShieldToggle.Instance != null 
                   && NGUIShieldToggle.Instance.Player.Attack.Active)
                                    NGUIShieldToggle.Instance.OnClick();
	}

	protected override void Reset()
	{
		base.Reset();
		// Restores the material value to full after the base reset.
		HPEffectMat.SetFloat("_AlphaMount", 1);
	}

	public virtual void Restore()
	{
		Reset();
	}

	protected virtual void OnDestroy()
	{
		instance = null;
	}
}
