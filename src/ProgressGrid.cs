/*
 * Builds a row of ticks from a template under a UIGrid and fills the first value of them, either
 * set directly or following a TweenLong on the same object every frame. Ticks are kept per
 * instance in a static dictionary, so repeated Initialize calls reuse them, and OnDestroy removes
 * the entry. A disabled UILabel is added because TweenLong writes its numbers to a label and
 * disables itself when it finds none.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 显示进度条+插入隔板的UI。
/// 根据需求，如：显示5声降号，需要5颗隔板
/// </summary>
[RequireComponent (typeof(UIGrid))]
public class ProgressGrid : MonoBehaviour
{
    /// <summary>
    /// 隔板的原型。
    /// </summary>
	public ProgressGridTick tickTemplate;
	
	/// <summary>
	/// Static, keyed by component instance, so an entry stays until that instance's OnDestroy
	/// removes it.
	/// </summary>
	static Dictionary<ProgressGrid,List<ProgressGridTick>> allTicks = new Dictionary<ProgressGrid, List<ProgressGridTick>>();

	private void OnDestroy ()
	{
		allTicks.Remove (this);
	}

	private int mStep = 0;
	public void Initialize (int step)
	{
		if (step <= 0)
			return;


		if (!label)
		{
			label = gameObject.AddComponent<UILabel>();
			label.enabled = false;
		}

		List<ProgressGridTick> ticks;
		// A repeated call with the same step count returns early and skips repositioning.
		if (allTicks.ContainsKey (this))
		{
			ticks = allTicks [this];
			if (step == mStep)	// 不需要修改
				return;
		}
		else
		{
			ticks = new List<ProgressGridTick>();
			allTicks.Add (this, ticks);
		}

		// The template is activated while cloning so the copies start active, then hidden again so
		// it is not shown as a tick itself.
		tickTemplate.gameObject.SetActive(true);
		var tp = tickTemplate.transform.localPosition;
		var tr = tickTemplate.transform.localRotation;
		var ts = tickTemplate.transform.localScale;
		// Only ticks past those already made are created; when shrinking, extra ticks are just
		// hidden.
		for (int i = ticks.Count; i < step; ++i)
		{
			ProgressGridTick tick	= Instantiate (tickTemplate) as ProgressGridTick;
			tick.name				= (i + 1).ToString ();
			tick.transform.parent	= transform;
			tick.transform.localPosition = tp;
			tick.transform.localRotation = tr;
			tick.transform.localScale = ts;

			tick.value				= false;
			ticks.Add(tick);
		}
		tickTemplate.gameObject.SetActive(false);

		for (int i = 0; i < ticks.Count; ++i)
			ticks [i].gameObject.SetActive (i < step);
		GetComponent<UIGrid>().Reposition ();

		this.mStep	= step;
	}
	
	private int mValue = 0;
	
	public int value {
		get {
			return mValue;
		}
		
		set {
			mValue = value;
			// Clamped to 0..mStep. With step 5, a value of 7 becomes 5 and fills all five ticks; a
			// value of 2 fills ticks 0 and 1. The loop reads allTicks[this], so Initialize must
			// have run first.
			mValue = Mathf.Clamp (mValue, 0, mStep);
			for (int i = 0; i < allTicks[this].Count; i++) {

				allTicks [this] [i].value = mValue > i;
			}
		}
	}
	
	TweenLong tween;
	UILabel label;

	public void Tween (float duration, int target)
	{
		tween = TweenLong.Begin (this.gameObject, duration, target);
	}
	
	/// <param name="speed">每秒生成的数值变化量 </param>	
	public void Tween (long speed, int target)
	{
		tween = TweenLong.Begin (this.gameObject, speed, target);
	}

	void Update()
	{
		// While the tween runs, the bar follows its value; after it stops, value is set to
		// tween.to if the two differ.
		if (tween)
		{
			if(tween.enabled)
				value = (int)tween.value;
			else if(value != tween.to)
				value = (int)tween.to;
		}
	}

}
