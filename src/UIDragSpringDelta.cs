using System;
using UnityEngine;

/// <summary>
/// Turns NGUI drags on this widget into a delta passed every frame to OnDragDelegate. When the
/// finger stops, the last delta springs back to zero, so a listener such as NGUITouchLook stops
/// turning smoothly instead of keeping the last drag.
/// </summary>
public class UIDragSpringDelta : MonoBehaviour
{
    public float strength = 15f;

    public Action<Vector2> OnDragDelegate;

    private Vector2 m_Delta;
    private bool m_Dragged;

    private void OnDrag(Vector2 delta)
    {
        // Several drag events in one frame add up.
        m_Delta = m_Dragged ? m_Delta + delta : delta;
        m_Dragged = true;
    }

    private void Update()
    {
        if (!m_Dragged)
        {
            m_Delta = Vector2.Lerp(m_Delta, Vector2.zero, strength * Time.unscaledDeltaTime);
        }
        m_Dragged = false;
        if (OnDragDelegate != null)
        {
            OnDragDelegate(m_Delta);
        }
    }
}
