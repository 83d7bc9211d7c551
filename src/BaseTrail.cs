/*
 * Draws a fading beam trail with a world-space LineRenderer. InitTrail resets the trail at a start
 * point, and UpdateTrailPos moves its head. Nothing is drawn until the head is more than
 * m_DistanceStart from the start; then TryInitialize builds a two-vertex line there, and
 * AddTrailPos fixes the head and appends a vertex for UpdateTrailPos to move. Update fades the
 * _TintColor alpha over time, and also over HIT_FADEOUT_TIME once FadeOut is called.
 */
using UnityEngine;

public abstract class BaseTrail : MonoBehaviour
{
    public float HIT_FADEOUT_TIME = 0.7f;
    public float m_BeamFadeDuration = 2.0f;
    public float m_BeamNoFadeDuration = 1.0f;
    public float m_DistanceStart;

    protected float m_FadeOutTimer;
    protected bool m_Initialized;
    protected float m_InitTimer;
    protected LineRenderer m_LineRenderer;
    protected bool m_PlayerOwner;
    protected Vector3 m_TrailAPos;

    protected Vector3 m_TrailBPos;

    protected Vector3 m_TrailInitPos;
    protected int m_VertexCount;

    public abstract void UpdateAddTrailPos(Vector3 inPos);

    protected void AddTrailPos(Vector3 inPos)
    {
        if (m_LineRenderer != null)
        {
            // A and B shift one step, so B always holds the latest head point, which TryInitialize
            // measures from.
            m_TrailAPos = m_TrailBPos;
            m_TrailBPos = inPos;

            if (m_Initialized)
            {
                // Pins the current last vertex at inPos, then appends a duplicate at the same spot
                // for later UpdateTrailPos calls to move.
                m_LineRenderer.SetPosition(m_VertexCount - 1, inPos);

                m_VertexCount++;
                m_LineRenderer.SetVertexCount(m_VertexCount);
                m_LineRenderer.SetPosition(m_VertexCount - 1, inPos);
            }
        }
    }

    void Awake()
    {
        m_LineRenderer = GetComponent<LineRenderer>();
    }

    public virtual void FadeOut()
    {
        m_FadeOutTimer = TimeManager.TimeSinceLevelLoad(m_PlayerOwner);
    }

    protected void Initialize()
    {
        m_Initialized = true;

        if (m_LineRenderer != null)
        {
            m_VertexCount = 2;
            m_LineRenderer.SetVertexCount(m_VertexCount);
            m_LineRenderer.SetPosition(0, m_TrailAPos);
            m_LineRenderer.SetPosition(1, m_TrailBPos);
        }
    }

    public virtual void InitTrail(Vector3 inPos, bool ownerPlayer)
    {
        m_PlayerOwner = ownerPlayer;
        m_InitTimer = TimeManager.TimeSinceLevelLoad(m_PlayerOwner);

        m_FadeOutTimer = -1;

        m_TrailInitPos = inPos;
        m_TrailAPos = m_TrailInitPos;
        m_TrailBPos = m_TrailInitPos;

        m_Initialized = false;

        if (m_LineRenderer != null)
        {
            m_VertexCount = 0;
            m_LineRenderer.useWorldSpace = true;
            m_LineRenderer.SetVertexCount(m_VertexCount);

            //ENSURES 100% ALPHA
            var col = m_LineRenderer.material.GetVector("_TintColor");
            col.w = 1.0f;
            m_LineRenderer.material.SetVector("_TintColor", col);
        }

        TryInitialize();
    }

    public virtual bool IsVisible()
    {
        return TimeManager.TimeSinceLevelLoad(m_PlayerOwner) - m_InitTimer < m_BeamNoFadeDuration + m_BeamFadeDuration;
    }

    protected void TryInitialize()
    {
        if (!m_Initialized)
        {
            var currDistance = (m_TrailBPos - m_TrailInitPos).magnitude;

            if (currDistance > m_DistanceStart)
            {
                // Example: start at the origin, m_DistanceStart 1, head at (3,0,0): currDistance
                // is 3 and A = (3,0,0) - (1,0,0)*2 = (1,0,0), exactly m_DistanceStart along the
                // path from the start.
                m_TrailAPos = m_TrailBPos - (m_TrailBPos - m_TrailInitPos).normalized * (currDistance - m_DistanceStart);
                m_TrailBPos = m_TrailAPos;

                Initialize();
            }
        }
    }

    void Update()
    {
        TryInitialize();

        float alpha = 1.0f;

        //UPDATES ALPHA OVER TIME
        if ((TimeManager.TimeSinceLevelLoad(m_PlayerOwner) - m_InitTimer) > m_BeamNoFadeDuration &&
            m_BeamFadeDuration > 0.0f)
        {
            var transientDuration = TimeManager.TimeSinceLevelLoad(m_PlayerOwner) - m_InitTimer -
                                    m_BeamNoFadeDuration;

            // Example with the defaults (no-fade 1, fade 2): 2 s after InitTrail transientDuration
            // is 1 and alpha is 0.5; at 3 s alpha reaches 0, which is also when IsVisible turns
            // false.
            alpha = 1.0f - transientDuration / m_BeamFadeDuration;
        }

        //UPDATES ALPHA OVER TIME FOR FADEOUT
        if (m_FadeOutTimer > 0.0f)
        {
            alpha *= 1.0f - Mathf.Clamp(
                (TimeManager.TimeSinceLevelLoad(m_PlayerOwner) - m_FadeOutTimer) / HIT_FADEOUT_TIME, 0.0f, 1.0f);
        }

        // The tint is written only once alpha moves off 1; InitTrail restores full alpha for a
        // reused trail.
        if (!Mathf.Approximately(alpha, 1.0f))
        {
            var col = m_LineRenderer.material.GetVector("_TintColor");
            col.w = alpha;
            m_LineRenderer.material.SetVector("_TintColor", col);
        }
    }

    public virtual void UpdateTrailPos(Vector3 inPos)
    {
        if (m_LineRenderer != null)
        {
            // Before initialization only B moves, and the next TryInitialize checks it against
            // m_DistanceStart.
            if (!m_Initialized)
            {
                m_TrailBPos = inPos;
            }
            else
            {
                m_LineRenderer.SetPosition(m_VertexCount - 1, inPos);
            }
        }
    }
}
