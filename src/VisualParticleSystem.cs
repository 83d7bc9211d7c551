/*
 * Pooled particle effects, and per-frame handling of effects that follow a parent transform and of
 * playback speed under slow motion. ParticleEffect wraps one GameObject and all its child particle
 * systems. It can register in a static attachment list that ParticleEffectManager walks every
 * LateUpdate to copy each parent's pose onto its effect. The manager keeps pools in a static list
 * sorted by prefab instance ID, so RegisterEffect and SpawnEffect can find a pool with a binary
 * search. On each LateUpdate it turns TimeManager.TimeScale into two speed factors, then ticks
 * every pool and then the attachments.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleEffect
{
    private readonly GameObject m_Object;
    /// <summary>
    /// Gathered once in the constructor from the object and its children; every playback method
    /// loops over this array.
    /// </summary>
    private readonly ParticleSystem[] m_Particles;
    private readonly Transform m_XForm;

    /// <summary>
    /// Slot of this effect in the shared attachment list, or -1 when not attached; Detach rewrites
    /// it when another effect's entry is moved into this slot.
    /// </summary>
    private int m_AttachIndex = -1;
    /// <summary>
    /// Shared by all effects and kept compact by swap-removal, so indices stay dense and every
    /// attached effect knows its own slot.
    /// </summary>
    private static List<Attachment> m_Attachements = new List<Attachment>(8);


    public ParticleEffect(GameObject effectObject)
    {
        m_Object = effectObject;
        m_XForm = effectObject.transform;
        m_Particles = effectObject.GetComponentsInChildren<ParticleSystem>();
        // The effect stays hidden until Init activates it.
        m_Object.SetActive(false);
    }


    public void Attach(Transform parent)
    {
        if (parent != null)
        {
            Attachment attachment = new Attachment();
            // The effect's world pose expressed in the parent's local space, so replaying the
            // stored offset later keeps the current placement.
            Matrix4x4 localTrans = parent.worldToLocalMatrix * m_XForm.localToWorldMatrix;
            attachment.m_Effect = this;
            attachment.m_Parent = parent;

            Matrix.Decompose(localTrans, ref attachment.m_RelativePos, ref attachment.m_RelativeRot);

            // Reattaching overwrites the existing slot rather than adding a second entry, so an
            // effect has at most one attachment.
            if (m_AttachIndex == -1)
            {
                m_AttachIndex = m_Attachements.Count;
                m_Attachements.Add(attachment);
            }
            else
            {
                m_Attachements[m_AttachIndex] = attachment;
            }
        }
    }

    /// <summary>
    /// Same as Attach above, but with a caller-given offset instead of one taken from the current
    /// pose.
    /// </summary>
    public void Attach(Transform parent, Vector3 relPos, Quaternion relRot)
    {
        if (parent != null)
        {
            Attachment attachment = new Attachment
            {
                m_Effect = this,
                m_Parent = parent,
                m_RelativePos = relPos,
                m_RelativeRot = relRot
            };

            if (m_AttachIndex == -1)
            {
                m_AttachIndex = m_Attachements.Count;
                m_Attachements.Add(attachment);
            }
            else
            {
                m_Attachements[m_AttachIndex] = attachment;
            }
        }
    }

    public static void ClearAttachments()
    {
        m_Attachements.Clear();
    }

    /// <summary>
    /// Swap-remove in constant time: with entries [A,B,C] and B at slot 1 detaching, C is copied to
    /// slot 1, C's index becomes 1, and the last slot is dropped, leaving [A,C].
    /// </summary>
    public void Detach()
    {
        if (m_AttachIndex != -1)
        {
            int lastIdx = m_Attachements.Count - 1;

            if (m_AttachIndex < lastIdx)
            {
                m_Attachements[m_AttachIndex] = m_Attachements[lastIdx];
                m_Attachements[m_AttachIndex].m_Effect.m_AttachIndex = m_AttachIndex;
            }

            m_Attachements.RemoveAt(lastIdx);
            m_AttachIndex = -1;
        }
    }

    public void Done()
    {
        m_Object.SetActive(false);
        Detach();
    }

    /// <summary>
    /// Activates and places the effect, then sets every particle system's speed and starts it;
    /// children are not played again because the array already holds them.
    /// </summary>
    public void Init(Vector3 pos, Quaternion rot, float speed)
    {
        m_Object.SetActive(true);

        m_XForm.position = pos;
        m_XForm.rotation = rot;

        int idx = m_Particles.Length;

        while (idx > 0)
        {
            --idx;

            m_Particles[idx].playbackSpeed = speed;
            m_Particles[idx].Play(false);
        }
    }

    public bool IsAttached()
    {
        return m_AttachIndex != -1;
    }

    /// <summary>
    /// True only when no particle system is still alive; an effect with no systems counts as
    /// finished at once.
    /// </summary>
    public bool IsFinished()
    {
        int idx = m_Particles.Length;

        while (idx > 0)
        {
            --idx;

            if (m_Particles[idx].IsAlive(false))
            {
                return false;
            }
        }

        return true;
    }

    public void SetSpeed(float speed)
    {
        int idx = m_Particles.Length;

        while (idx > 0)
        {
            --idx;
            m_Particles[idx].playbackSpeed = speed;
        }
    }

    public void Stop()
    {
        int idx = m_Particles.Length;

        while (idx > 0)
        {
            --idx;
            m_Particles[idx].Stop(false);
        }
    }

    /// <summary>
    /// Moves each attached effect to its parent's current pose; an effect whose parent is gone is
    /// stopped but keeps its list entry.
    /// </summary>
    public static void UpdateAttachments()
    {
        for (int idx = 0, length = m_Attachements.Count; idx < length; ++idx)
        {
            Attachment attachment = m_Attachements[idx];

            if (attachment.m_Parent != null)
            {
                attachment.m_Effect.m_XForm.position = attachment.m_Parent.TransformPoint(attachment.m_RelativePos);
                attachment.m_Effect.m_XForm.rotation = attachment.m_Parent.rotation * attachment.m_RelativeRot;
            }
            else
            {
                attachment.m_Effect.Stop();
            }
        }
    }

    /// <summary>
    /// Time of the first particle system only.
    /// </summary>
    public float PlaybackTime
    {
        get
        {
            return m_Particles[0].time;
        }
    }

    private struct Attachment
    {
        public ParticleEffect m_Effect;
        public Transform m_Parent;
        public Vector3 m_RelativePos;
        public Quaternion m_RelativeRot;
    }
}

public class ParticleEffectManager : MonoBehaviour
{
    /// <summary>
    /// Limits how far slowed-down effects follow slow motion: at time scale 0.2 the ignoring speed
    /// is 5 and the applied speed max(1, 5 / 2.5) = 2; at 0.5 it is max(1, 0.8) = 1.
    /// </summary>
    public const float MAXIMAL_SLOWDOWN = 2.5f;

    /// <summary>
    /// The first manager to wake claims this; only that instance clears the shared state on
    /// destroy.
    /// </summary>
    private static ParticleEffectManager m_Instance = null;
    /// <summary>
    /// Sorted ascending by pool ID, which BinarySearch compares with prefab instance IDs.
    /// </summary>
    private static List<ParticleEffectPool> m_Pools = new List<ParticleEffectPool>(16);

    private static float m_PrevTimeScale = 1f;
    private static float m_SlomoAppliedSpeed = 1f;
    private static float m_SlomoIgnoredSpeed = 1f;
    private static bool m_TimeScaleChanged = false;

    void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }
    }

    /// <summary>
    /// Returns the pool's index, or -(insertion point) - 1 when absent: with IDs [10,30], searching
    /// 20 ends with minIdx 1 and returns -2, and RegisterEffect inserts at 1.
    /// </summary>
    private static int BinarySearch(GameObject prefab)
    {
        int minIdx = 0;
        int maxIdx = m_Pools.Count - 1;
        int prefabID = prefab.GetInstanceID();

        while (minIdx <= maxIdx)
        {
            int midIdx = (minIdx + maxIdx) / 2;
            int poolID = m_Pools[midIdx].ID;

            if (prefabID < poolID)
            {
                maxIdx = midIdx - 1;
            }
            else if (prefabID > poolID)
            {
                minIdx = midIdx + 1;
            }
            else
            {
                return midIdx;
            }
        }

        return -minIdx - 1;
    }

    void LateUpdate()
    {
        float timeScale = TimeManager.TimeScale;

        // A time scale near zero counts as paused, with a compensation speed of 1, so nothing
        // divides by a tiny value.
        if (timeScale > 0.00001f)
        {
            m_SlomoIgnoredSpeed = 1f / timeScale;
        }
        else
        {
            timeScale = 0f;
            m_SlomoIgnoredSpeed = 1f;
        }

        // The changed flag is true only on the frame the scale differs from the last one, and the
        // applied speed is recomputed only then.
        if (timeScale == m_PrevTimeScale)
        {
            m_TimeScaleChanged = false;
        }
        else
        {
            m_TimeScaleChanged = true;
            m_SlomoAppliedSpeed = Mathf.Max(1f, m_SlomoIgnoredSpeed / MAXIMAL_SLOWDOWN);
            m_PrevTimeScale = timeScale;
        }

        for (int i = 0; i < m_Pools.Count; ++i)
        {
            m_Pools[i].LateUpdate();
        }

        // The flag is raised for the duration of the pass so other code can tell the attachment
        // list is in use.
        UpdatingAttachments = true;
        ParticleEffect.UpdateAttachments();
        UpdatingAttachments = false;
    }

    void OnDestroy()
    {
        if (m_Instance == this)
        {
            m_Instance = null;

            UpdatingAttachments = true;
            ParticleEffect.ClearAttachments();
            UpdatingAttachments = false;

            m_Pools.Clear();
        }
    }

    /// <summary>
    /// A null prefab or one already registered is ignored, which keeps one pool per prefab and the
    /// list sorted.
    /// </summary>
    public static void RegisterEffect(GameObject prefab, int poolInitSize, int poolMaxSize,
        bool reuseOldest, int poolResizeStep = -1)
    {
        if (prefab != null)
        {
            int binaryIndex = BinarySearch(prefab);

            if (binaryIndex < 0)
            {
                ParticleEffectPool pool = new ParticleEffectPool(prefab, poolInitSize, poolMaxSize, poolResizeStep, reuseOldest);
                m_Pools.Insert(-binaryIndex - 1, pool);
            }
        }
    }

    /// <summary>
    /// Returns null when the prefab is null or has no registered pool.
    /// </summary>
    public static ParticleEffect SpawnEffect(GameObject prefab, Vector3 pos, Quaternion rot, bool applySlomo = true)
    {
        if (prefab != null)
        {
            int binaryIndex = BinarySearch(prefab);

            if (binaryIndex >= 0)
            {
                return m_Pools[binaryIndex].Spawn(pos, rot, applySlomo);
            }
        }

        return null;
    }

    public static ParticleEffect SpawnEffect(GameObject prefab, Vector3 pos, Vector3 dir, bool applySlomo = true)
    {
        if (prefab != null)
        {
            int binaryIndex = BinarySearch(prefab);

            if (binaryIndex >= 0)
            {
                return m_Pools[binaryIndex].Spawn(pos, dir, applySlomo);
            }
        }

        return null;
    }

    public static bool EffectsSpeedChanged
    {
        get
        {
            return m_TimeScaleChanged;
        }
    }

    public static float SlomoIgnoringEffectsSpeed
    {
        get
        {
            return m_SlomoIgnoredSpeed;
        }
    }

    public static float SlowedDownEffectsSpeed
    {
        get
        {
            return m_SlomoAppliedSpeed;
        }
    }

    public static bool UpdatingAttachments { get; private set; }
}
