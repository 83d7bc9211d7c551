using UnityEngine;
using System.Collections.Generic;

namespace com.lanbenex.fps.AI.Projectiles {
	public class ProjectileRocketBullet : Projectile {
		/// <summary>
		/// Distance from the start position after which the projectile is finished.
		/// </summary>
		public float m_AutodestroyDistance = 60.0f;
		
		/// <summary>
		/// Gravity pulling the projectile down over time.
		/// </summary>
		public float m_Gravity = 9.81f;

		/// <summary>
		/// The explosion.
		/// </summary>
		public Explosion m_Explosion;

		/// <summary>
		/// The hit hit zones.
		/// </summary>
		private List<HitZone> m_HitHitZones = new List<HitZone>();

		/// <summary>
		/// <c>true</c> if we got a hit which frees the projectile.
		/// </summary>
		protected bool FinalHit;

		/// <summary>
		/// <c>true</c> when a hit was registered.
		/// </summary>
		protected bool Hit;

		/// <summary>
		/// The last projectile FX add position timer.
		/// This is for updating the trail Effect.
		/// </summary>
		protected float LastTrailNewPosTimer;

		/// <summary>
		/// <c>true</c> if this projectile was processed in the current frame.
		/// </summary>
		protected bool Processed;

		/// <summary>
		/// The render.
		/// </summary>
		private Renderer Render;
		
		/// <summary>
		/// The start position.
		/// </summary>
		protected Vector3 StartPos;
		
		/// <summary>
		/// The timer.
		/// </summary>
		protected float Timer;

		/// <summary>
		/// Projectile trail to fade out after destroying the projectile.
		/// </summary>

		[SerializeField]
		private BaseTrail m_ProjectileTrail;

		/// <summary>
		/// The trail offset relative to the transform.
		/// With this offset you can define where the trail spawns.
		/// </summary>
		public Vector3 m_TrailOffset;

		/// <summary>
		/// <c>true</c> if the projectile is not freed and
		/// travels through multiple targets.
		/// </summary>
		[SerializeField]
		private bool m_PentrateMultipleTargets;

		/// <summary>
		/// Time to hide the projectile after getting to the end position.
		/// In seconds.
		/// </summary>
		public float m_HideProjectilAfterHitTime = 0.2f;

		/// <summary>
		/// Time to delay finishing the projectile after the projectile is fully processed.
		/// In seconds.
		/// </summary>
		public float m_HideTrailAfterHitTime = 0.7f;
		/// <summary>
		/// The original forward.
		/// </summary>
		protected Vector3 OrigForward;
		
		#region Abstract methods implementation

		/// <summary>
		/// Gets the forward vector of the projectile.
		/// </summary>
		/// <returns>The forward.</returns>
		/// <param name="deltaTime">Delta time.</param>
		protected virtual Vector3 GetForward (float deltaTime) {
			// Per-step displacement: straight travel along the launch direction minus a drop that
			// grows with elapsed time squared. With Speed 100, deltaTime 0.02 and Timer 1, that is
			// 2 units forward and 9.81 * 1 * 1 * 0.02 = 0.196 down.
			return OrigForward * Speed * deltaTime - Vector3.up * m_Gravity * Timer * Timer * deltaTime;
		}

		/// <summary>
		/// Gets the position of the trail effect.
		/// </summary>
		/// <returns>The trail position.</returns>
		protected virtual Vector3 GetTrailPos () {
			// The offset is given in the projectile's own axes (x right, y up, z forward), so the
			// trail point turns with the projectile.
			return Transform.position + (m_TrailOffset.z * transform.forward + m_TrailOffset.y * transform.up + m_TrailOffset.x * transform.right);
		}

		/// <summary>
		/// Tests for a hit.
		/// </summary>
		/// <returns>The test.</returns>
		/// <param name="forward">Forward.</param>
		protected virtual HitList HitTest (Vector3 forward) {
			// The cast starts one unit behind the current position. Its length (step + 1.5) covers
			// that unit, the whole step and 0.5 beyond.
			var origin = Transform.position - Transform.forward;
			// The cast follows Transform.forward, which UpdateTransform set to the previous step's
			// displacement, not this step's.
			return HitDetection.SphereCast(origin, Transform.forward, 0.075f, forward.magnitude + 1.5f, true, vp_Layer.Mask.BulletBlockers);
		}

		/// <summary>
		/// Determines whether this projectile is finished. If so, the projectile
		/// object should be recycled by the RecyclePool. Destroyed projectiles
		/// should hide themselfs from sight in this state!
		/// </summary>
		/// <returns><c>true</c> if this instance is finished; otherwise, <c>false</c>.</returns>
		public override bool IsFinished () {
			// Timer is reset at the final hit, so both delays count from that moment. If the trail
			// delay is the shorter one, the projectile reports finished before its renderer is
			// hidden here.
			if (Processed && Timer >= m_HideProjectilAfterHitTime) {
				if (Render != null) {
					Render.enabled = false;
				}
			}
			return Processed && Timer >= m_HideTrailAfterHitTime;
		}
		
		/// <summary>
		/// Deinitializes this projectile before recycling it.
		/// </summary>
		public override void ProjectileDeinit () {
		}
		
		/// <summary>
		/// Inits the projectile instance with position, forward and settings.
		/// </summary>
		/// <param name="pos">Position.</param>
		/// <param name="dir">Direction.</param>
		/// <param name="inSettings">In settings.</param>
		public override void ProjectileInit (Vector3 pos, Vector3 dir, ProjectileInitSettings inSettings) {
			base.ProjectileInit(pos, dir, inSettings);

			StartPos = pos;
			// The launch direction is kept for the whole flight. GetForward builds every step from
			// it rather than from the drooping Transform.forward.
			OrigForward = Transform.forward;

			// Instances are recycled, so all per-flight state must be reset here.
			Timer = 0.0f;
			LastTrailNewPosTimer = 0.0f;
			Processed = false;
			Hit = false;
			FinalHit = false;

			// Without this, zones pierced in an earlier flight would be skipped.
			m_HitHitZones.Clear();

			if (m_ProjectileTrail != null) {
				// The second argument tells the trail whether the shooter is the player.
				m_ProjectileTrail.InitTrail(GetTrailPos(), Agent != null && Agent.IsPlayer);
			}

			if (m_ProjectileTrail != null) {
				m_ProjectileTrail.gameObject.SetActive(true);
			}

			// Looked up on every init because IsFinished disables the renderer before recycling.
			Render = GameObject.GetComponentInChildren<Renderer>();
			if (Render != null) {
				Render.enabled = true;
			}
		}

		/// <summary>
		/// Updates the projectile.
		/// </summary>
		/// <param name="deltaTime">Delta time.</param>
		public override void ProjectileUpdate (float deltaTime) {
			// Before the final hit Timer is flight time, which drives the arc. Afterwards it is
			// time since the hit.
			Timer += deltaTime;

			if (!Processed) {
				// Get the projectile forward vector
				var forward = GetForward(deltaTime);
				// The projectile moves the full step unless a stopping hit overwrites this.
				var endgPos = Transform.position + forward;
				// Perform a hit dection
				HitList hits = HitTest(forward);
				// Loop through all results
				int count = hits.Count;
				for (int i = 0; i < count; i++) {
					var hit = hits[i];
					Vector3 diff = hit.point - StartPos;
					float dist2 = diff.sqrMagnitude;

					// Hits are skipped if they are on the ignored transform, within 1 unit of the
					// start (dist2 is squared, so 1.0 means 1 unit), or on a zone already pierced.
					// Hits without a zone never match the pierced list.
					if (hit.transform != Settings.IgnoreTransform && dist2 >= 1.0f && (hit.hitZone == null || !m_HitHitZones.Contains(hit.hitZone)) ) {
						// Set the projectile position to the impact point
						Transform.position = hit.point;
						var hitZone = hit.hitZone;
						if (hitZone != null) {
							hitZone.OnProjectileHit(this, hit);
						}
						OnComboZoneHit ( hit.hitZone != null && hit.hitZone.ComboZone );
						// Check for ignored hits
						if (hitIgnored) {
							// Cleared after use so the flag skips only this one hit.
							hitIgnored = false;
						}
						else {
							// Spawn Effect if its not a trigger
							if (!hit.inTrigger) {
								ProjectileEffectManager.Instance.SpawnProjectileEffect(this, hit);
							}
							
							// Trigger hits never stop the projectile or count as a hit.
							if (!hit.inTrigger) {
								if (m_PentrateMultipleTargets) {
									// When piercing, a surface without a hit zone still ends the
									// flight. Zones are recorded so a later step cannot hit them
									// again.
									if (hit.hitZone == null) {
										endgPos = hit.point;
										FinalHit = true;
									} else {
										m_HitHitZones.Add(hit.hitZone);
									}
								} else {
									endgPos = hit.point;
									FinalHit = true;
								}
								Hit = true;
							}
						}
					}
				}

				// Update the transform
				UpdateTransform(endgPos, forward, Hit);
				if (m_ProjectileTrail != null) {
					m_ProjectileTrail.UpdateAddTrailPos(GetTrailPos());
				}

				float distance = (Transform.position - StartPos).magnitude;
				// Projectile finished: a stopping hit, or the autodestroy distance passed
				if (Hit || distance > m_AutodestroyDistance ) {
					if (FinalHit || distance > m_AutodestroyDistance) {
						if (m_ProjectileTrail != null) {
							m_ProjectileTrail.FadeOut ();
						}
						// Stop emitting
						Processed = true;
						Timer = 0.0f;
					}

					// A hit that only pierced zones is cleared so flight continues next step.
					if (!FinalHit) {
						Hit = false;
					}
				}
			}
		}

		/// <summary>
		/// Updates the transform of the projectile.
		/// </summary>
		/// <param name="pos">Position.</param>
		/// <param name="forward">Forward.</param>
		/// <param name="wasHit">Was hit.</param>
		protected virtual void UpdateTransform (Vector3 pos, Vector3 forward, bool wasHit) {
			Transform.position = pos;
			Transform.forward = forward;
		}
		#endregion	
	}
}
