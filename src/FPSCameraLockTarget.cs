/*
 * Turns the FPS camera toward a locked monster's chest every frame while that monster is alive.
 * The single instance exposes Lock and Unlock to set the target.
 */
using com.lanbenex.ufps;
using UnityEngine;

public class FPSCameraLockTarget : MonoBehaviour
{
	public static FPSCameraLockTarget Instance { get; private set; }
	private FPSCamera fpsCamera;
	
	private MonsterInfo lockTarget;

	public bool IsLock
	{ 
		get
		{
			return lockTarget != null && !lockTarget.IsDead; 
		}
	}
	
	private void Awake() 
	{
		if (Instance)
		{
			// Only this component is removed, and the GameObject stays.
			Destroy(this);
			return;
		}
		
		Instance = this;
		fpsCamera = GetComponent<FPSCamera>();
	}

	private void LateUpdate()
	{
		if (!IsLock)
		{
			return ;
		}
		
		var targetRotation = Quaternion.LookRotation(lockTarget.ChestTransform.position - fpsCamera.Transform.position);
		// With a factor of deltaTime times 10, at 60 fps the camera covers about a sixth of the
		// remaining turn each frame.
		var easedRotation = Quaternion.Lerp(fpsCamera.Transform.rotation, targetRotation, Time.deltaTime*10) ;
		fpsCamera.Angle = easedRotation.eulerAngles;
	}
	
	public void Lock(MonsterInfo target)
	{
		lockTarget = target;
	}
	
	public void Unlock()
	{
		lockTarget = null;
	}
}
