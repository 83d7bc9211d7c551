/*
 * Plain data holder for a melee hit, read by the enemy melee handler.
 */
using UnityEngine;

using com.lanbenex.fps.AI.Projectiles;

public class DamageData
{
	public Agent Attacker = null;
	public Vector3 Impulse = Vector3.zero;
	public float Damage = 0;
	public string WeaponID = string.Empty;
	public E_DamageType WeaponType;
}
