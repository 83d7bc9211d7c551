using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(FPSEventHandler))]
public class MobileFPSController : vp_FPController
{
   
    
    /// <summary>
    /// Left empty so that movement is applied without smoothing.
    /// </summary>
    protected override void SmoothMove()
    {
        
    }

  

    
    /// <summary>
    /// called at a constant interval of 0.02 seconds or 50 frames per second.
    /// </summary>
    protected override void FixedUpdate()
    {

      
        // control player only if time is flowing
        if (Time.timeScale == 0.0f)
            return;
       

        

		// Only the previous position is kept; no movement is simulated in the fixed step.
		m_PrevPos = Transform.position;

        
    }
}
