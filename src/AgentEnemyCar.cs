/*
 * Vehicle variant of the enemy agent. It classifies zones only as Truck, Head or Body and sends
 * damage straight to the carrier damage path, with larger critical damage numbers.
 */
using System;

using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using com.lanbenex.fps.AI.GamePlay;
using com.lanbenex.fps.AI.Projectiles;

public class AgentEnemyCar : AgentEnemy
{
    protected override E_BodyPart GetBodyPart(HitZone zone)
	{
		DEBUG.LogWarning("GetBodyPart Name = " + zone.name);
		if(zone.name.ToUpper().Contains("TRUCK"))
			return E_BodyPart.Truck;
		if(zone.name.ToUpper().Contains("HEAD")) 
			return E_BodyPart.Head;
		
		return E_BodyPart.Body;
	}
	
	protected override void TakeDamage(
		                           Agent inAttacker,
		                           float inDamage,
		                           Transform inHitTransform,
		                           Vector3 inImpulse,
		                           string inWeaponID,
		                           E_DamageType damageType,
		                           E_BodyPart bodyPart = E_BodyPart.Body,
		                           bool bodyPartDestroyed = false,
		                           bool critical = false,
		                           HitInfo hit = null)
	{
		// The base class checks are not repeated here, so each call sends its damage to the
		// carrier path.
		monsterInfo.TakeDamageWithCarrier(inDamage, bodyPart);
		
		Color color = critical ? Color.red : Color.yellow;
		// Critical hits show fully opaque at size 50, and normal hits show at 0.6 alpha and size
		// 20.
		color.a = critical ? 1f : 0.6f;
		ShowDamageMessage(inDamage, hit == null ? inHitTransform.position : hit.point, color, critical ? 50 : 20);

		if(bodyPart == E_BodyPart.Head)
		{
			if(headShots == null) {
				headShots = FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/HeadShots");
			}
			headShots.Value++;							
		}
	}
}
