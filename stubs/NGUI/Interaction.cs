// Stand-in for NGUI's input widgets (no NGUI here, no real touches): buttons, toggles, sliders, UIEventListener and UICamera; a test sends the touch events through UICamera.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	Color mDefault;
	bool mInit;
	State mState = State.Normal;

	public State state { get { return mState; } set { SetState(value, false); } }

	// Colours are applied at once (no colour tween here).
	public virtual void SetState(State state, bool instant)
	{
		UIWidget w = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();
		if (!mInit) { mInit = true; if (w != null) mDefault = w.color; }
		mState = state;
		if (w == null) return;
		w.color = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefault;
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool mEnabled = true;

	public bool isEnabled { get { return mEnabled && enabled; } set { mEnabled = value; SetState(value ? State.Normal : State.Disabled, false); } }

	protected virtual void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static List<UIToggle> all = new List<UIToggle>();
	static UIToggle() { FrameLoop.resetting += () => { current = null; all.Clear(); }; }

	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	void OnEnable() { all.Add(this); }
	void OnDisable() { all.Remove(this); }

	// Setting it true turns the others of its group off; onChange runs on every change, with current set.
	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			if (value && group != 0)
				foreach (UIToggle t in all.ToArray())
					if (t != this && t != null && t.group == group) t.value = false;
			mValue = value;
			UIToggle before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	void OnClick() { if (group != 0 && mValue) return; value = !mValue; }
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;
	static UIProgressBar() { FrameLoop.resetting += () => current = null; }
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	// 0..1, snapped to the steps when there are more than one; onChange runs when it changes.
	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before == this.value) return;
			UIProgressBar prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	// Nothing is drawn: there is no bar to redraw.
	public void ForceUpdate() { }
}

public class UISlider : UIProgressBar { }

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject pressed;
	}

	static List<UICamera> list = new List<UICamera>();
	public static MouseOrTouch currentTouch;
	static UICamera() { FrameLoop.resetting += () => { currentTouch = null; list.Clear(); }; }

	public float mouseDragThreshold = 4f;
	public float mouseClickThreshold = 10f;
	public float touchDragThreshold = 40f;
	public float touchClickThreshold = 40f;

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	// The first enabled UICamera, null when there is none (as in NGUI).
	public static UICamera eventHandler { get { list.RemoveAll(c => c == null); return list.Count > 0 ? list[0] : null; } }

	// Stand-in only: what a touch would send. Notify sends one event message to go (and its components);
	// Press/Drag/Click keep currentTouch up to date the way a real touch would.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	public static void Press(GameObject go, bool isPressed)
	{
		if (isPressed || currentTouch == null) currentTouch = new MouseOrTouch { pressed = go };
		Notify(go, "OnPress", isPressed);
	}

	public static void Drag(GameObject go, Vector2 delta)
	{
		if (currentTouch == null) currentTouch = new MouseOrTouch { pressed = go };
		currentTouch.delta = delta;
		currentTouch.totalDelta += delta;
		currentTouch.pos += delta;
		Notify(go, "OnDrag", delta);
	}

	// A full tap: press, release, click.
	public static void Click(GameObject go)
	{
		Press(go, true);
		Press(go, false);
		Notify(go, "OnClick", null);
	}
}
