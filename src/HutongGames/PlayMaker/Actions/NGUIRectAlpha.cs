/*
 * Sets the assigned UIRect's alpha to AlphaOnEnter on entering and AlphaOnExit on leaving, tweened
 * over duration when set, otherwise applied at once; a none alpha leaves it unchanged.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	public class NGUIRectAlpha : FsmStateAction
	{
		[RequiredField]
		public UIRect Rect;
		
		public FsmFloat duration;
		
		public FsmFloat AlphaOnEnter;
		public FsmFloat AlphaOnExit;
		
		public override void OnEnter()
		{
			ChangeAlpha(AlphaOnEnter);
			Finish();
		}
		
		public override void OnExit()
		{
			ChangeAlpha(AlphaOnExit);
		}
		
		void ChangeAlpha(FsmFloat alpha)
		{
			if(Rect && !alpha.IsNone)
			{
				if(duration.IsNone)
				{
					Rect.alpha = alpha.Value;
				}
				else
				{
					TweenAlpha.Begin(Rect.gameObject,duration.Value,alpha.Value);
				}
			}
		}
	}
}
