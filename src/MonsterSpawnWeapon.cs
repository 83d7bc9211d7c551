/*
 * Attaches a pooled enemy weapon to this transform when the monster spawns, and returns it to the
 * pool on despawn. The MonsterInfo is found by searching upward from this object. Spawning waits
 * until the end of the frame, then reads WeaponPrefab, which resolves MonsterProp.WeaponId through
 * resources.
 */
using UnityEngine;
using System.Collections;

public class MonsterSpawnWeapon : MonoBehaviour
{
    private MonsterInfo m_MonsterInfo;
    private Transform   m_Transform;
    private Transform weapon;
	
	// Use this for initialization
	void Awake ()
	{
	    m_MonsterInfo       = gameObject.GetFirstComponentUpward<MonsterInfo>();
        m_Transform         = transform;
	}
	
	public void OnSpawned()
	{
        StartCoroutine("Spawner");
	}
	
    private IEnumerator Spawner()
    {
        yield return new WaitForEndOfFrame();
        if (m_MonsterInfo != null && m_MonsterInfo.WeaponPrefab != null)
        {
			weapon = 	PathologicalGames.PoolManager.Pools ["POOL_MONSTERS"].Spawn(m_MonsterInfo.WeaponPrefab, 
															m_Transform.position, 
															m_Transform.rotation, 
															m_Transform);
			
            // The weapon is parented here and its scale reset to one.
            weapon.transform.localScale     = Vector3.one;
        }
    }
	
	public void OnDespawned()
	{
        if (weapon != null)
        {
			PathologicalGames.PoolManager.Pools ["POOL_MONSTERS"].Despawn(weapon);
        }
        weapon = null;
	}
}
