using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bounded set of inactive clones of one prefab. Get hands out a free clone, still inactive, or
/// null when maxSize clones are out or the prefab is missing; Return takes one back.
/// </summary>
public class ResourceCache
{
    private readonly GameObject m_Prefab;
    private readonly int m_MaxSize;
    private readonly Transform m_Parent;
    private readonly Stack<GameObject> m_Free = new Stack<GameObject>();
    private int m_Created;

    public ResourceCache(string prefab, int initialSize, int maxSize, Transform parentTransform = null)
        : this(Resources.Load<GameObject>(prefab), initialSize, maxSize, parentTransform)
    {
    }

    public ResourceCache(GameObject prefab, int initialSize, int maxSize, Transform parentTransform = null)
    {
        m_Prefab = prefab;
        m_MaxSize = maxSize;
        m_Parent = parentTransform;
        while (m_Prefab != null && m_Created < initialSize)
        {
            m_Free.Push(Create());
        }
    }

    public GameObject Get()
    {
        if (m_Free.Count > 0)
        {
            return m_Free.Pop();
        }
        return m_Prefab != null && m_Created < m_MaxSize ? Create() : null;
    }

    public void Return(GameObject gameObject)
    {
        gameObject.SetActive(false);
        m_Free.Push(gameObject);
    }

    private GameObject Create()
    {
        GameObject clone = (GameObject)Object.Instantiate(m_Prefab);
        clone.SetActive(false);
        if (m_Parent != null)
        {
            clone.transform.parent = m_Parent;
        }
        m_Created++;
        return clone;
    }
}
