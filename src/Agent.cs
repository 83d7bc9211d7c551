/*
 * Base component for game agents: it caches its own transform in Awake, gathers its child hit
 * zones in Start and decides friendship by agent type.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using com.lanbenex.fps.AI.GamePlay;
using com.lanbenex.fps.AI.Projectiles;

public class Agent : MonoBehaviour {
	
	protected Transform Transform;
	public E_AgentType AgentType;
	
	virtual protected void Awake () {
		Transform = transform;
	}
	
	virtual protected void Start () {
		ExplosionTargets = GetComponentsInChildren<HitZone>();
	}
	
	public Vector3 Position
	{
		get { return Transform.position; }
	}
	
	public bool IsPlayer
	{
		get
		{
            return (AgentType == E_AgentType.Player);
		}
	}
	
	/// <summary>
	/// Agents of the same type are friends, and any two non-Enemy types are friends too, so only an
	/// Enemy paired with a non-Enemy is hostile.
	/// </summary>
	internal bool IsFriend(Agent other)
	{	
		return other.AgentType == AgentType || 
               (other.AgentType != E_AgentType.Enemy && AgentType != E_AgentType.Enemy);
	}		
	internal virtual Vector3 ClosestPointOnBounds(Vector3 ExpPosition)
	{
		return Transform.position;
	}
	
	public HitZone[] ExplosionTargets
	{
		get;set;
	}
}
