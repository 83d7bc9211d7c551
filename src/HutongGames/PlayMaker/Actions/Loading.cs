/*
 * Drives the loading screen: OnEnter starts loading the named scene with activation held back, and
 * OnUpdate moves a shown percentage toward real progress, rotating the progress object, and lets
 * the scene activate at 100.
 */
using UnityEngine;

namespace  HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Level)]
	public class Loading : FsmStateAction
	{	
		[RequiredField]
		[UIHint(UIHint.Variable)]
		public FsmString loadSceneName;
		public GameObject progress;
		
		public bool RealTime;
		
		[ActionSection("RealTime = false")]
		public Vector3 speed;
		
		[ActionSection("RealTime = true")]
		public Vector3 original;
		public Vector3 target;
		
		Quaternion from;
		Quaternion to;
		
		AsyncOperation op;
		
		int displayProgress;
		int toProgress;
		
		public override void Reset ()
		{
			loadSceneName = null;
			progress = null;
		}
		
		public override void OnEnter ()
		{
			from = Quaternion.Euler(original);
			to = Quaternion.Euler(target);
			progress.transform.localEulerAngles = original;
			displayProgress = toProgress = 0;
			op = Application.LoadLevelAsync(loadSceneName.Value);
			op.allowSceneActivation = false;
		}
		
		public override void OnUpdate ()
		{
			// Unity's async progress halts at 0.9 while activation is held, so 0.9 or more counts
			// as 100; e.g. progress 0.45 gives 45.
			toProgress = op.progress < 0.9f ? (int)(op.progress * 100) : 100;
			if(displayProgress < toProgress)
			{
				// The shown value climbs at most one per frame, so reaching 100 takes at least 100
				// frames.
				++displayProgress;
			}
			
			if(RealTime)
			{
				progress.transform.localRotation = Quaternion.Slerp(from, to,displayProgress / 100.0f);
			}
			else
			{	   
				progress.transform.Rotate(speed * Time.deltaTime,Space.World);
			}
			
			if(displayProgress == 100)
			{
				op.allowSceneActivation = true;
				Finish();
			}
	    }
	}
}
