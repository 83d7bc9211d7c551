/*
 * Keeps instances of one particle prefab in a single list split into three ranges: active effects
 * spawned without slow motion at 0..m_LastWithoutSlomo, active slowed effects after them up to
 * m_LastActive, then idle ones. Spawn calls Prepare, which takes an idle instance, grows the pool,
 * or stops and reuses an old one, and moves it to the front of its range. LateUpdate moves
 * finished effects back to the idle tail and applies the manager's slomo-ignoring speed to the
 * unslowed range.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffectPool
{
	private int m_LastActive;

	private int m_LastWithoutSlomo;

	private readonly List<ParticleEffect> m_List;

	private readonly GameObject m_Prefab;

	private readonly int m_ResizeStep;

	private readonly bool m_ReuseOldest;

	private readonly int m_TotalLimit;

	public int ID { get; private set; }

	public ParticleEffectPool(GameObject prefab, int initSize, int maxSize, int resizeStep, bool reuseOldest = true)
	{
		// Values below 1 become -1, which later checks treat as unset.
		if (initSize < 1)
		{
			initSize = -1;
		}
		if (maxSize < 1)
		{
			maxSize = -1;
		}
		if (resizeStep < 1)
		{
			resizeStep = -1;
		}
		m_Prefab = prefab;
		m_TotalLimit = maxSize;
		m_ResizeStep = resizeStep;
		// Without a resize step the pool is fixed at initSize, unless a limit was given, in which
		// case it grows by 10 up to that limit.
		if (m_ResizeStep == -1)
		{
			if (m_TotalLimit == -1)
			{
				m_TotalLimit = initSize;
			}
			else
			{
				m_ResizeStep = 10;
			}
		}
		// Reuse needs a positive limit; an unlimited pool grows instead.
		m_ReuseOldest = reuseOldest && m_TotalLimit > 0;
		m_LastActive = -1;
		m_LastWithoutSlomo = -1;
		int capacity = initSize + resizeStep;
		if (m_TotalLimit > 0 && capacity > m_TotalLimit)
		{
			capacity = m_TotalLimit;
		}
		m_List = new List<ParticleEffect>(capacity);
		if (m_TotalLimit > 0 && initSize > m_TotalLimit)
		{
			initSize = m_TotalLimit;
		}
		Allocate(initSize);
		ID = m_Prefab.GetInstanceID();
	}

	/// <summary>
	/// Clamps count to the room left under the limit and stops early if Instantiate returns null;
	/// returns how many were added, so 0 tells Prepare the pool could not grow.
	/// </summary>
	private int Allocate(int count)
	{
		if (m_TotalLimit > 0)
		{
			count = Mathf.Min(count, m_TotalLimit - m_List.Count);
		}
		int created = 0;
		for (int i = 0; i < count; i++)
		{
			GameObject gameObject = (GameObject)Object.Instantiate(m_Prefab);
			if (gameObject == null)
			{
				return created;
			}
			m_List.Add(new ParticleEffect(gameObject));
			created++;
		}
		return created;
	}

	public void LateUpdate()
	{
		// Each range is scanned from its front and stops at the first unfinished effect; finished
		// ones go to the idle tail and the range ends shift down, and i-- revisits the slot the
		// next entry slid into.
		for (int i = 0; i <= m_LastWithoutSlomo; i++)
		{
			ParticleEffect particleEffect = m_List[i];
			if (!particleEffect.IsFinished())
			{
				break;
			}
			particleEffect.Done();
			m_List.RemoveAt(i--);
			m_List.Add(particleEffect);
			m_LastActive--;
			m_LastWithoutSlomo--;
		}
		for (int j = m_LastWithoutSlomo + 1; j <= m_LastActive; j++)
		{
			ParticleEffect particleEffect = m_List[j];
			if (!particleEffect.IsFinished())
			{
				break;
			}
			particleEffect.Done();
			m_List.RemoveAt(j--);
			m_List.Add(particleEffect);
			m_LastActive--;
		}
		// Only the unslowed range is retuned here.
		if (ParticleEffectManager.EffectsSpeedChanged)
		{
			float slomoIgnoringEffectsSpeed = ParticleEffectManager.SlomoIgnoringEffectsSpeed;
			for (int k = 0; k <= m_LastWithoutSlomo; k++)
			{
				m_List[k].SetSpeed(slomoIgnoringEffectsSpeed);
			}
		}
	}

	private ParticleEffect Prepare(bool underSlomo)
	{
		int index = m_List.Count - 1;
		// Every instance is active when the active end is the last index.
		if (m_LastActive == index)
		{
			if (m_List.Count == m_TotalLimit)
			{
				if (!m_ReuseOldest)
				{
					return null;
				}
				// Takes the last active entry, or the unslowed range's end if its playback time is
				// at least as large; both ends shrink so the increment below restores them.
				index = m_LastActive--;
				if (m_LastWithoutSlomo >= 0 && m_List[m_LastWithoutSlomo].PlaybackTime >= m_List[index].PlaybackTime)
				{
					index = m_LastWithoutSlomo--;
				}
				m_List[index].Stop();
			}
			else
			{
				if (Allocate(m_ResizeStep) == 0)
				{
					return null;
				}
				index = m_List.Count - 1;
			}
		}
		ParticleEffect particleEffect = m_List[index];
		m_List.RemoveAt(index);
		// Slowed effects go to the front of the slomo range; others go to index 0, which shifts
		// the slomo range right by one.
		if (underSlomo)
		{
			m_List.Insert(m_LastWithoutSlomo + 1, particleEffect);
		}
		else
		{
			m_List.Insert(0, particleEffect);
			m_LastWithoutSlomo++;
		}
		m_LastActive++;
		return particleEffect;
	}

	public ParticleEffect Spawn(Vector3 pos, Quaternion rot, bool applySlomo = true)
	{
		ParticleEffect particleEffect = Prepare(applySlomo);
		if (particleEffect != null)
		{
			float speed = ((!applySlomo) ? ParticleEffectManager.SlomoIgnoringEffectsSpeed : ParticleEffectManager.SlowedDownEffectsSpeed);
			particleEffect.Init(pos, rot, speed);
		}
		return particleEffect;
	}

	/// <summary>
	/// Shared scratch rotation used by every pool.
	/// </summary>
	private static Quaternion m_TmpRot;

	public ParticleEffect Spawn(Vector3 pos, Vector3 dir, bool applySlomo = true)
	{
		ParticleEffect particleEffect = Prepare(applySlomo);
		if (particleEffect != null)
		{
			m_TmpRot.SetLookRotation(dir, Vector3.up);
			float speed = ((!applySlomo) ? ParticleEffectManager.SlomoIgnoringEffectsSpeed : ParticleEffectManager.SlowedDownEffectsSpeed);
			particleEffect.Init(pos, m_TmpRot, speed);
		}
		return particleEffect;
	}
}
