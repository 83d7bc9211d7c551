// Stand-in for NGUI's UITweener family and TypewriterEffect (no NGUI here): values really move, driven by the frame loop's Update, in scaled or unscaled time.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;
	static UITweener() { FrameLoop.resetting += () => current = null; }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mStartTime;
	float mFactor;
	int mDir = 1;

	void Start() { Update(); }

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!mStarted) { mStarted = true; mStartTime = time + delay; delta = 0f; }
		if (time < mStartTime) return;

		mFactor += (duration > 0f ? delta / duration : 1f) * mDir;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mDir = -mDir; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mDir = -mDir; }
		}

		if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			// Only onFinished is notified here, whereas NGUI's UITweener also sends
			// callWhenFinished to its eventReceiver when one is set.
			Finished();
		}
		else Sample(mFactor, false);
	}

	// onFinished runs with current set; callbacks added while it runs wait for the next finish.
	void Finished()
	{
		UITweener before = current;
		current = this;
		List<EventDelegate> run = onFinished;
		onFinished = new List<EventDelegate>();
		EventDelegate.Execute(run);
		foreach (EventDelegate ed in run) if (ed != null && !ed.oneShot && !onFinished.Contains(ed)) onFinished.Add(ed);
		current = before;
	}

	public void Sample(float factor, bool isFinished)
	{
		float v = Mathf.Clamp01(factor);
		const float pi2 = Mathf.PI * 2f;
		// No animation curve is applied after the easing, whereas NGUI's UITweener also evaluates
		// its animationCurve on the eased value.
		if (method == Method.EaseIn) v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v));
		else if (method == Method.EaseOut) v = Mathf.Sin(0.5f * Mathf.PI * v);
		else if (method == Method.EaseInOut) v = v - Mathf.Sin(v * pi2) / pi2;
		OnUpdate(v, isFinished);
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDir < 0 ? 1f : 0f;
		Sample(mFactor, false);
	}

	public virtual void SetStartToCurrentValue() { }
	public virtual void SetEndToCurrentValue() { }

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Gets or adds T on go and starts it from the beginning, playing once forward.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDir = 1;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIRect mRect;

	UIRect rect { get { if (mRect == null) { mRect = GetComponent<UIRect>(); if (mRect == null) mRect = GetComponentInChildren<UIRect>(); } return mRect; } }
	/// <summary>
	/// Only a UIRect on the object or a child is driven: without one, reads give 1 and writes are
	/// dropped. NGUI's TweenAlpha can also drive a SpriteRenderer or a material colour instead.
	/// </summary>
	public float value { get { return rect != null ? rect.alpha : 1f; } set { if (rect != null) rect.alpha = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}

	public override void SetStartToCurrentValue() { from = value; }
	public override void SetEndToCurrentValue() { to = value; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}

	public override void SetStartToCurrentValue() { from = value; }
	public override void SetEndToCurrentValue() { to = value; }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public override void SetStartToCurrentValue() { from = value; }
	public override void SetEndToCurrentValue() { to = value; }
}

// Reveals its label's text a few characters at a time (scaled time).
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	UILabel mLabel;
	string mFullText = "";
	float mShown;
	bool mActive;
	bool mBegun;

	public bool isActive { get { return mActive; } }

	void Start() { if (!mBegun) ResetToBeginning(); }

	// Takes the label's current text as the text to type and starts over from nothing.
	public void ResetToBeginning()
	{
		mBegun = true;
		if (mLabel == null) mLabel = GetComponent<UILabel>();
		if (mLabel == null) return;
		mFullText = mLabel.text;
		mShown = 0f;
		mActive = true;
		mLabel.text = "";
	}

	// Shows the whole text at once.
	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		if (mLabel != null) mLabel.text = mFullText;
	}

	void Update()
	{
		if (!mActive) return;
		mShown += charsPerSecond * Time.deltaTime;
		// Characters are counted in the raw text, so markup is revealed a character at a time and
		// no onFinished runs; NGUI's TypewriterEffect skips over encoded markup and can pause
		// longer after periods and new lines.
		int n = Mathf.Min(mFullText.Length, Mathf.FloorToInt(mShown));
		mLabel.text = mFullText.Substring(0, n);
		if (n >= mFullText.Length) Finish();
	}
}
