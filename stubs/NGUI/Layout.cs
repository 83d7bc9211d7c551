// Stand-in for NGUI's layout helpers (no NGUI here): UIGrid really lays its children out, UIScrollView/UICenterOnChild move the content, UIFollowTarget keeps its target.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	// Places the (active) children cell by cell from the local origin: along x then down y when horizontal.
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) children.Add(c);
		}
		if (sorting == Sorting.Alphabetic) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) children.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) children.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		for (int i = 0; i < children.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int cell = maxPerLine > 0 ? i % maxPerLine : i;
			Vector3 p = children[i].localPosition;
			p = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * cell, -cellHeight * line, p.z)
				: new Vector3(cellWidth * line, -cellHeight * cell, p.z);
			children[i].localPosition = p;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	UICenterOnChild mCenter;
	internal Vector3 origin;
	bool mStartSet;

	void Awake() { origin = transform.localPosition; mStartSet = true; }

	public UICenterOnChild centerOnChild
	{
		get { if (mCenter == null) mCenter = GetComponentInChildren<UICenterOnChild>(); return mCenter; }
		set { mCenter = value; }
	}

	// Puts the content back where it started.
	public void ResetPosition() { if (mStartSet) transform.localPosition = origin; }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public OnCenterCallback onCenter;
	public GameObject centeredObject;

	// Moves the scroll view so the target sits where the view's origin started, then reports it.
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIScrollView sv = GetComponentInParent<UIScrollView>();
		if (sv != null)
		{
			Transform parent = sv.transform.parent;
			Vector3 p = parent != null ? parent.InverseTransformPoint(target.position) : target.position;
			sv.transform.localPosition -= p - sv.origin;
		}
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
	}
}

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
}
