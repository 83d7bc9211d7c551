/*
 * Forces a full garbage collection every GCFrameFrequency frames, across scene loads.
 */
using UnityEngine;

public class CollectGC : MonoBehaviour
{
	public void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	void Update()
	{
		if (Time.frameCount % GCFrameFrequency == 0)
		{
			System.GC.Collect();
		}
	}
	
	public static int GCFrameFrequency = 60;
}
