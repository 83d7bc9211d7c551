/*
 * Wraps a ResourceCache of GameObjects for one projectile type. Get activates a pooled object
 * parked at z 10000 and stamps its Projectile with the type name, and Return deactivates the
 * object and hands it back. ProjectileManager later uses that stamped name to find this cache
 * again.
 */
using UnityEngine;
using com.lanbenex.fps.AI.Projectiles;

internal class ProjectileCache : ResourceCache
{
    private readonly string m_ProjectileType;

    public Projectile Get()
    {
        Projectile result = null;
        GameObject gameObject = base.Get();
        if (gameObject != null)
        {
            gameObject.transform.position = new Vector3(0f, 0f, 10000f);
            gameObject.SetActive(true);
            result = gameObject.GetComponent<Projectile>();
            result.ProjectileBulletName = m_ProjectileType;
        }
        return result;
    }

    public void Return(Projectile Proj)
    {
        GameObject gameObject = Proj.gameObject;
        gameObject.SetActive(false);
        Return(gameObject);
    }

	public ProjectileCache(string Type, string Prefab, int InitialSize, Transform parentTransform = null) : base(Prefab, InitialSize, InitialSize, parentTransform)
	{
		m_ProjectileType = Type;
	}

	public ProjectileCache(string Type, GameObject Prefab, int InitialSize, Transform parentTransform = null) : base(Prefab, InitialSize, InitialSize, parentTransform)
	{
		m_ProjectileType = Type;
	}
}
