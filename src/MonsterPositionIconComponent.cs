/*
 * Shows a pooled HUD icon that tracks this object. Awake creates the icon pool if POOL_NGUI_HUD
 * lacks one and caches the MonsterInfo. OnSpawned spawns an icon and points its UIFollowTarget at
 * this transform, and OnDespawned returns the icon. Update also returns it once the monster is
 * dead, or, when there is no MonsterInfo, once the object is inactive. The null check makes
 * repeated returns harmless.
 */
using UnityEngine;

public class MonsterPositionIconComponent : MonoBehaviour
{
	public Transform iconPrefab;
	protected Transform icon;
	
	protected MonsterInfo monster;
	
	public void Awake()
	{
		if(PathologicalGames.PoolManager.Pools ["POOL_NGUI_HUD"].GetPrefabPool(iconPrefab) == null)
		{
            PathologicalGames.PrefabPool iconPool  = new PathologicalGames.PrefabPool (iconPrefab);
                        iconPool.cullAbove         = 5;
                        iconPool.cullDespawned     = true;
                        iconPool.preloadAmount     = 5;
            PathologicalGames.PoolManager.Pools["POOL_NGUI_HUD"].CreatePrefabPool(iconPool);
		}
		
		monster = GetComponent<MonsterInfo>();
	}
	
	public void OnSpawned()
	{
		icon = PathologicalGames.PoolManager.Pools ["POOL_NGUI_HUD"].Spawn(iconPrefab, HUDRoot.go);
        icon.localScale = Vector3.one;
		UIFollowTarget follow = icon.GetComponent<UIFollowTarget>();
		follow.target = transform;
	}
	
	public void OnDespawned()
	{
        if (icon != null)
        {
			PathologicalGames.PoolManager.Pools ["POOL_NGUI_HUD"].Despawn(icon);
            icon        = null;
        }
	}
	
	public void Update()
	{
        if(monster == null && gameObject.activeSelf == false)
        {
            OnDespawned();
        }
        else if (monster != null && monster.IsDead)
        {
            OnDespawned();
        }
	}
}
