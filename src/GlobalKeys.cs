/// <summary>
/// 游戏中要用到的静态常量类
/// </summary>
public class GlobalKeys {
	//player send message
	public const string PLAYER_FIRE_MESSENGER = "PlayerFire";
	//gun fire effect pools
	public const string POOL_WEAPON_EFFECTS = "POOL_PROJECTILE_EFFECT";

	#region Global Tags
	/// <summary>
	/// Tag names compared against scene objects.
	/// </summary>
	public const string SurvivorTag = "Survivor";
	public const string EnemyTag = "Enemy";
	public const string Items = "Items";
	#endregion
	
	#region Gun & Effect Model Reource folder
	/// <summary>
	/// Resources folder prefixes. Callers append an asset name, so GrenadeInfo loads
	/// "Weapons/_Effects/" plus "Explosion".
	/// </summary>
	public const string GunPath = "Weapons/_Guns/";
	public const string WeaponModelPath = "Weapons/_Models/";
	public const string WeaponEffectPath = "Weapons/_Effects/";
	public const string Weapon4EnemyPath = "Weapons/_Guns@Enemys/";
	public const string WeaponBulletPath = "Weapons/_Projectiles/";
	public const string WeaponMuzzleFlashPath = "Weapons/_MuzzleFlash/";
	#endregion
	
	/// <summary>
	/// Pool names used as keys into PoolManager.Pools.
	/// </summary>
	public const string POOL_UI_HUD = "POOL_NGUI_HUD";
	
	public const string GAME_MAP_TABLE = "GameMap";
	
	public const string UserDocument = "UserDocument";

	/// <summary>
	/// Shared by GameController for monster and weapon prefab pools and by GrenadeInfo when it
	/// despawns itself.
	/// </summary>
	public const string POOL_MONSTERS = "POOL_MONSTERS";
	public const string POOL_SIMPLE_BULLETS = "POOL_SIMPLE_BULLETS";
	public const string POOL_PARTICLE_SYSTEM = "POOL_PARTICLE_SYSTEM";
}
