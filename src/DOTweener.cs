/// <summary>
/// Abstract base that holds tween settings hidden from the inspector: an ease, a default curve
/// rising from 0 to 1, a delay, a one-second duration, one yoyo loop, an update type, time-scale
/// independence, finish callbacks and a static current instance. It defines no behaviour, so these
/// fields take effect only in code that reads them.
/// </summary>
public abstract class DOTweener : UnityEngine.MonoBehaviour
{
	[UnityEngine.HideInInspector]
	public DG.Tweening.Ease method = DG.Tweening.Ease.Linear;
	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<EventDelegate> onFinished = new System.Collections.Generic.List<EventDelegate>();

	// Static fields
	public static DOTweener current;

	[UnityEngine.HideInInspector]
	public UnityEngine.AnimationCurve animationCurve = new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0f, 0f, 0f, 1f), new UnityEngine.Keyframe(1f, 1f, 1f, 0f));
	[UnityEngine.HideInInspector]
	public float delay = 0f;
	[UnityEngine.HideInInspector]
	public float duration = 1f;
	[UnityEngine.HideInInspector]
	public bool ignoreTimeScale = true;
	[UnityEngine.HideInInspector]
	public int loops = 1;
	[UnityEngine.HideInInspector]
	public bool steeperCurves = false;
	[UnityEngine.HideInInspector]
	public DG.Tweening.LoopType style = DG.Tweening.LoopType.Yoyo;
	[UnityEngine.HideInInspector]
	public DG.Tweening.UpdateType updateType = DG.Tweening.UpdateType.Normal;
}
