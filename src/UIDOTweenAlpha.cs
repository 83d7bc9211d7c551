/*
 * Tweens a UIRect's alpha with DOTween. It sets the alpha to from, then creates the tween paused;
 * the correction hooks snap the alpha to either end.
 */
using UnityEngine;
using DG.Tweening;

public class UIDOTweenAlpha : UIDOTweener
{
	UIRect rect;
	
	[Range(0f,1f)]
	public float from;
	
	[Range(0f,1f)]
	public float to = 1.0f;
	
	void Awake()
	{
		rect = GetComponent<UIRect>();
	}
	
	protected override void CorrectToFrom()
	{
		rect.alpha = from;
	}
	
	protected override void CorrectToTo()
	{
		rect.alpha = to;
	}
	
	protected override void InitTweener()
	{
		rect.alpha = from;
		tweener = DOTween.To (() => rect.alpha, (x) => rect.alpha = x, to, duration).Pause();
	}
}
