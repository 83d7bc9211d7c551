/*
 * Moves a transform's local position with a DOTween tween limited to the chosen axes, keeping the
 * other axes at their current values. vFrom and vTo build the endpoints from from and to on the
 * selected axes. The anchor option, applied once on the first InitTweener, replaces from or to
 * with the position at that moment. InitTweener places the object at the start and builds a paused
 * tween toward vTo.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 利用DOTween进行任意方向的TweenPosition
/// </summary>
public class UIDOTweenPosition : UIDOTweener
{
	public enum XYZ { XYZ, X, Y, Z, XY, XZ, YZ }
	public enum Anchor { None, From, To }
	
	
	public Vector3 from;
	public Vector3 to;
	public XYZ xyz;
	public Anchor anchor;
	
	
	bool anchored = false;
	
	public Vector3 vFrom
	{
		get
		{
			Vector3 ret = from;
			
			switch(xyz) {
				// Z has no case, so it uses the whole from vector. Example: X mode with from
				// (5,0,0) at position (1,2,3) gives (5,2,3).
				case XYZ.X:		ret = new Vector3(from.x, transform.localPosition.y, transform.localPosition.z);		break;
				case XYZ.Y:		ret = new Vector3(transform.localPosition.x, from.y, transform.localPosition.z);		break;
				case XYZ.XY:	ret = new Vector3(from.x, from.y, transform.localPosition.z);				break;
				case XYZ.XZ:	ret = new Vector3(from.x, transform.localPosition.y, from.z);				break;
				case XYZ.YZ:	ret = new Vector3(transform.localPosition.x, from.y, from.z);				break;
				case XYZ.XYZ:   ret = new Vector3(from.x, from.y, from.z);									break;
			}
			return ret;
		}
	}
	
	public Vector3 vTo
	{
		get
		{
			Vector3 ret = this.to;
			
			switch(xyz) {
				case XYZ.X:		ret = new Vector3(to.x, transform.localPosition.y, transform.localPosition.z);			break;
				case XYZ.Y:		ret = new Vector3(transform.localPosition.x, to.y, transform.localPosition.z);			break;
				case XYZ.XY:	ret = new Vector3(to.x, to.y, transform.localPosition.z);					break;
				case XYZ.XZ:	ret = new Vector3(to.x, transform.localPosition.y, to.z);					break;
				case XYZ.YZ:	ret = new Vector3(transform.localPosition.x, to.y, to.z);					break;
				case XYZ.XYZ:   ret = new Vector3(to.x, to.y, to.z);										break;
			}
			
			return ret;
		}
	}
	
	protected override void CorrectToFrom()
	{
		
		transform.localPosition = vFrom;
	}
	
	protected override void CorrectToTo()
	{
		transform.localPosition = vTo;
	}
	
	protected override void InitTweener()
	{
		// The anchored flag makes this capture happen only once, so later re-inits reuse the
		// captured point rather than wherever the object was left.
		if (!anchored)
		{	// 定位from 或者to
			/** 
			 * 直接使用TweenPosition时，改变某个轴，则表示所有轴都会加上差额。
			 */
			from = anchor == Anchor.From ? transform.localPosition : from;
			to = anchor == Anchor.To ? transform.localPosition : to;
			
			anchored = true;
		}
		transform.localPosition = vFrom;
		// vTo is evaluated here, so axes not being tweened are fixed at their values from init
		// time.
		tweener = DOTween.To (() => transform.localPosition, (x) => transform.localPosition = x, vTo, duration).Pause();
	}
}
