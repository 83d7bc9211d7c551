// Stand-in for NGUI's widgets (no NGUI here, nothing is drawn): UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot keep their values.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }
	// The nearest rect above this one, and the UIRoot it is under.
	public UIRect parent { get { Transform p = transform.parent; return p != null ? p.GetComponentInParent<UIRect>() : null; } }
	public UIRoot root { get { return GetComponentInParent<UIRoot>(); } }
	// No anchors are laid out here: both only count the requests.
	public int anchorUpdates;
	public void UpdateAnchors() { anchorUpdates++; }
	public void ResetAndUpdateAnchors() { anchorUpdates++; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public bool autoResizeBoxCollider;

	public override float alpha { get { return color.a; } set { Color c = color; c.a = Mathf.Clamp01(value); color = c; } }
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	float mFill = 1f;
	public string spriteName;
	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget { }

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
	static List<UIRoot> list = new List<UIRoot>();
	static UIRoot() { FrameLoop.resetting += () => list.Clear(); }
	// Screen pixels to UI units; 1 on the stand-in's screen, a test may set it.
	public float pixelSizeAdjustment = 1f;

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = go != null ? go.GetComponentInParent<UIRoot>() : null;
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	// Sends the message to every object under every active root.
	public static void Broadcast(string funcName)
	{
		foreach (UIRoot root in list.ToArray())
			if (root != null) root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}
}
