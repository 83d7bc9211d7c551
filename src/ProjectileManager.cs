/*
 * Owns one ProjectileCache per projectile type name, together with the list of active projectiles.
 * SpawnProjectile creates a cache on first use, from a prefab under Weapons/_Projectiles with two
 * instances, then takes, initialises and tracks a projectile. Update steps every unfinished
 * projectile. FixedUpdate and LateUpdate both sweep finished projectiles back to their caches,
 * raising OnProjectileFinished first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.lanbenex.fps.AI.Projectiles;

[AddComponentMenu("Weapons/ProjectileManager")]
public class ProjectileManager : MonoBehaviour
{
    public static ProjectileManager Instance;

    private List<Projectile> m_Active;

    private Dictionary<string, ProjectileCache> m_Caches;

    public event Action<Projectile> OnProjectileFinished;

    /// <summary>
    /// Every manager gets its lists, so a later one updates an empty list. Only the first takes
    /// Instance.
    /// </summary>
    private void Awake()
    {
        m_Active = new List<Projectile>(8);
        m_Caches = new Dictionary<string, ProjectileCache>();
        if (!(Instance == null))
        {
            return;
        }
        Instance = this;
    }

    private void CollectUnusedProjectiles()
    {
        int i = m_Active.Count;
        // Walks backwards so that RemoveAt leaves the indices still to be visited unchanged.
        while (i-- > 0)
        {
            if (m_Active[i].IsFinished())
            {
                if (this.OnProjectileFinished != null)
                {
                    this.OnProjectileFinished(m_Active[i]);
                }
                ReturnProjectile(m_Active[i]);
                m_Active.RemoveAt(i);
            }
        }
    }

    private void FixedUpdate()
    {
        CollectUnusedProjectiles();
    }

    private void LateUpdate()
    {
        CollectUnusedProjectiles();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
            m_Caches = null;
            m_Active.Clear();
            m_Active = null;
        }
    }

    private void RegisterType(string projectileBulletName, string Prefab, int InitCount)
    {
        if (!m_Caches.ContainsKey(projectileBulletName))
        {
            m_Caches[projectileBulletName] = new ProjectileCache(projectileBulletName, Prefab, InitCount, base.transform);
        }
    }

    public void Reset()
    {
        // Raises no OnProjectileFinished. ReturnProjectile calls ProjectileDeinit a second time
        // before returning each projectile.
        for (int i = 0; i < m_Active.Count; i++)
        {
            Projectile projectile = m_Active[i];
            projectile.ProjectileDeinit();
            ReturnProjectile(projectile);
        }
        m_Active.Clear();
    }

    public void ReturnProjectile(Projectile Proj)
    {
        if (Proj != null)
        {
            // The name must already have a cache, because the dictionary indexer throws for an
            // unknown key.
            ProjectileCache projectileCache = m_Caches[Proj.ProjectileBulletName];
            if (projectileCache != null)
            {
                Proj.ProjectileDeinit();
                projectileCache.Return(Proj);
            }
        }
    }

    public void CacheProjectile(string Type, int cacheSize)
    {
        RegisterType(Type, "Weapons/_Projectiles/" + Type, cacheSize);
    }

    public Projectile SpawnProjectile(string Type, Vector3 Pos, Vector3 dir, ProjectileInitSettings Settings)
    {
        ProjectileCache cache;
        // After registering, the recursive call finds the new cache. A null from cache.Get makes
        // the spawn return null.
        if (!m_Caches.TryGetValue(Type, out cache))
        {
            RegisterType(Type, "Weapons/_Projectiles/" + Type, 2);
            return SpawnProjectile(Type, Pos, dir, Settings);
        }
        Projectile projectile = cache.Get();
        if (projectile != null)
        {
            projectile.ProjectileInit(Pos, dir, Settings);
            m_Active.Add(projectile);
            return projectile;
        }
        return null;
    }

    public Projectile SpawnProjectile(Vector3 Pos, Vector3 Dir, ProjectileInitSettings Settings)
    {
        return SpawnProjectile(Settings.ProjectileBulletName, Pos, Dir, Settings);
    }

    private void Update()
    {
        UpdateProjectiles();
    }

    private void UpdateProjectiles()
    {
        float unslowedDeltaTime = TimeManager.DeltaTime(false);
        // When DeltaTime(false) is at most 0.0001, no projectile advances this frame.
        if (!(unslowedDeltaTime > 0.0001f))
        {
            return;
        }
        float deltaTime = TimeManager.DeltaTime(true);
        for (int i = 0; i < m_Active.Count; i++)
        {
            Projectile projectile = m_Active[i];
            // Finished projectiles are not stepped and wait for the next sweep. Player-owned ones
            // step with the DeltaTime(false) value, all others with DeltaTime(true).
            if (!projectile.IsFinished())
            {
                bool isPlayer = projectile.Agent != null && projectile.Agent.IsPlayer;
                projectile.ProjectileUpdate(isPlayer ? unslowedDeltaTime : deltaTime);
            }
        }
    }
}
