/*
 * Sets the target's UIRect alpha to AlphaOnEnter on entering and to AlphaOnExit on leaving. A set
 * duration tweens through TweenAlpha; otherwise it applies at once. Missing target, alpha or
 * UIRect does nothing.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("NGUI")]
	public class NGUIAlpha : FsmStateAction
	{
		[RequiredField]
		public FsmGameObject target;
		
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
			if(!target.IsNone && !alpha.IsNone && target.Value)
			{
				var rect = target.Value.GetComponent<UIRect>();
				if(rect)
				{
					if(duration.IsNone)
					{
						rect.alpha = alpha.Value;
					}
					else
					{
						TweenAlpha.Begin(target.Value,duration.Value,alpha.Value);
					}
				}
			}
		}
	}
}
