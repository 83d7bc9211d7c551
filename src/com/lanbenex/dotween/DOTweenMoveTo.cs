#if SETUP_PLAYMAKER
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace com.lanbenex.dotween
{
	[ActionCategory("DOTween")]
	public class DOTweenMoveTo : FsmStateAction
	{
		[RequiredField()]
		public FsmOwnerDefault Owner;
		
		public bool isLocal;
		public FsmVector3 toPosition;
		public bool ignoreTimeScale = true;
		
		public Ease method = Ease.Linear;
		public int loops = 1;
		public LoopType style = LoopType.Yoyo;
		public UpdateType updateType;
		
		public float duration = 1f;
		public float delay;
		public bool killOnExit = true;
		
		public FsmEvent OnStepComplete;
		public FsmEvent OnComplete;
		
		private Tween tween;
		
		public override void OnEnter()
		{
			DOMoveTo();
			if(OnComplete == null)
			{
				Finish();
			}
		}
		
		private void DOMoveTo()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(Owner);
			if(go == null)
			{
				Finish();
				return;
			}
			Transform tr = go.transform;
			if(isLocal)
				tween = tr.DOLocalMove(toPosition.Value, duration, false);
			else
				tween = tr.DOMove(toPosition.Value, duration, false);
			
			tween.SetDelay(delay);
			tween.SetEase(method);
			tween.SetLoops(loops, style);
			tween.SetUpdate(updateType, ignoreTimeScale);
			tween.OnComplete(OnTweenComplete);
			tween.OnStepComplete(OnTweenStepComplete);
		}
		
		private void OnTweenComplete()
		{
			tween = null;
			Fsm.Event(OnComplete);
		}
		
		private void OnTweenStepComplete()
		{
			Fsm.Event(OnStepComplete);
		}
		
		public override void OnExit()
		{
			if(killOnExit && tween != null && tween.IsActive())
			{
				tween.Kill(false);
				tween = null;
			}
		}
		
	}
}
#endif
