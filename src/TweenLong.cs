/*
 * An NGUI tween that counts a long from one value to another and writes each step into a UILabel,
 * formatted with numberFormat. The Begin overloads restart the tween from the currently shown
 * number and take either a fixed duration or a rate in units per second. A zero or negative
 * duration jumps straight to the target and disables the component. The label is found lazily on
 * the object or its children.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu ("NGUI/Tween/Tween Number")]
public class TweenLong : UITweener
{
	public long from;	
	public long to = 1;

	UILabel mLabel;

	/// <summary>
	/// If no label exists on the object or below it, the tween disables itself and the getter
	/// returns null.
	/// </summary>
	public UILabel Label {
		get {
			if (mLabel == null) {
				mLabel	= GetComponent<UILabel>();
				if(mLabel == null) {
					mLabel = GetComponentInChildren<UILabel>();
					if(mLabel == null) {
						Debug.LogError ("TweenNumber needs an UILabel to work with", this);
						enabled = false;
					}
				}
			}
			
			return mLabel;
		}
	}
	
	/// <summary>
	/// Passed to string.Format; a null or empty string falls back to plain ToString.
	/// </summary>
	public string numberFormat = "{0:N0}";	// 0,000,000

	public long currentNum;

	public long value {
		get {
			return currentNum;
		}
		set {
			currentNum = value;
			string str;
			if(!string.IsNullOrEmpty(numberFormat))
				str	= string.Format(numberFormat, currentNum);
			else
				str	= currentNum.ToString();
			this.Label.text	= str;
		}
	}
	
	/// <summary>
	/// Do it.
	/// </summary>
	/// <param name="factor">Tweened factor. </param>
	/// <param name="isFinished">是否结束了.</param>
	protected override void OnUpdate (float factor, bool isFinished)
	{
		// At factor 1 the exact target is set, because the float Lerp and the truncating cast may
		// not land on it.
		if (factor == 1) {
			value = to;
		} else {
			// Mathf.Lerp works in float, so values above about 16.7 million are approximated
			// during the tween.
			value = (long)Mathf.Lerp (from, to, factor);
		}
	}

	/// <summary>
	/// 计数并保持生成速度一致。
	/// </summary>
	/// <param name="go">游戏对象</param>
	/// <param name="speedPerSecond">每秒生成的数值变化量</param>
	/// <param name="targetNum">目标数值</param>
	static public TweenLong Begin (GameObject go, long speedPerSecond, long targetNum)
	{
		var comp	= UITweener.Begin<TweenLong>(go, 1);
		// Starting from currentNum lets a new Begin continue from whatever is shown, for example
		// partway through a count.
		comp.from	= comp.currentNum;
		comp.to		= targetNum;

		// Example: 100 to 600 at 250 per second takes 2 s, while at 100 per second the 5 s result
		// is capped to 2. A speed of 0 gives a duration of 0.
		var duration	= speedPerSecond != 0 ? Mathf.Abs((float)(comp.to - comp.from) / speedPerSecond) : 0 ;
		duration		= Mathf.Min(duration, 2);	// 最高2秒显示完毕
		comp.duration	= duration;
		if(duration <= 0) {
			// Sample(1, true) applies the final value immediately.
			comp.Sample(1f, true);
			comp.enabled	= false;
		}
		return comp;
	}

	/// <summary>
	/// 计数并保持生成速度一致。
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="duration">生成结束时长</param>
	/// <param name="targetNum">目标数值</param>
	static public TweenLong Begin (GameObject go, float duration, long targetNum)
	{
		var comp	= UITweener.Begin<TweenLong>(go, 1);
		comp.from	= comp.currentNum;
		comp.to		= targetNum;
		comp.duration	= duration;
		
		if(duration <= 0) {
			comp.Sample(1f, true);
			comp.enabled	= false;
		}
		return comp;
	}

	/// <summary>
	/// 计数并保持生成速度一致。
	/// </summary>
	/// <param name="go">游戏对象</param>
	/// <param name="duration">生成结束时长</param>
	/// <param name="targetNum">目标数值</param>
	/// <param name="numFormat">格式,默认显示“0,000”</param>
	static public TweenLong Begin (GameObject go, float duration, long targetNum, string numFormat)
	{
		var comp	= UITweener.Begin<TweenLong>(go, 1);
		comp.from	= comp.currentNum;
		comp.to		= targetNum;
		comp.duration	= duration;
		comp.numberFormat	= numFormat;
		
		if(duration <= 0) {
			comp.Sample(1f, true);
			comp.enabled	= false;
		}
		return comp;
	}
	
	/// <summary>
	/// The int and uint overloads widen to long and use the speed-based version.
	/// </summary>
	static public TweenLong Begin (GameObject go, int speedPerSecond, int targetNum)
	{
		return Begin(go, (long)speedPerSecond, (long)targetNum);
	}
	static public TweenLong Begin (GameObject go, int speedPerSecond, uint targetNum)
	{
		return Begin(go, (long)speedPerSecond, (long)targetNum);
	}

}
