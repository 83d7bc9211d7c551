using UnityEngine;

/// <summary>
/// Makes the animator, particles, physics, audio and trail on this object follow
/// TimeManager.TimeScale, both at start-up and on every later change.
/// </summary>
public class TimeManagerTimedGameObject : MonoBehaviour 
{
    private Animator aniMecanim;									// Reference to the game object's mecanim
    private ParticleSystem psShuriken;								// Reference to the game object's Shuriken particle system
    private Rigidbody rbRigidbody;									// Reference to the game object's 3D rigidbody physics component
    private Rigidbody2D rbRigidbody2D;								// Reference to the game object's 2D rigidbody physics component
    private AudioSource asAudio;									// Reference to the game object's audio source

    private Vector3 vecSavedSpeed;									// Store a Temp for the 3D object's velocity
    private Vector2 vecSavedSpeed2D;								// Store a Temp for the 2D object's velocity

    private Vector3 vecSavedSpin;									// Store a Temp for the 3D object's spin
    private float vecSavedSpin2D;									// Store a Temp for the 2D object's spin

    private TrailRenderer trailRenderer;
    private float savedTrailTime;

    private float lastTimeScale = 1;								// The non-zero time scale the bodies' motion was last set for

	// Use this for initialization
	void Awake () 
    {
        // Cache the component reference on Awake						
        aniMecanim = GetComponent<Animator>();
        psShuriken = particleSystem;
        rbRigidbody = rigidbody;
        rbRigidbody2D = rigidbody2D;
        asAudio = GetComponent<AudioSource>();
        trailRenderer = GetComponent<TrailRenderer>();
        if (trailRenderer != null) {
            // Keeps the trail length as set in the editor, so every later scale multiplies that
            // base value instead of the last scaled one.
            savedTrailTime = trailRenderer.time;
        }
        // Call the first slow down function with all the values from the time manager - cheeky huh?
        // Although there is a bit more too this than first appears
        OnTimeScaleChange();
        // Subscribes to the static event; OnDestroy takes this object off it again.
        TimeManager.Callback += OnTimeScaleChange;
	}

    void OnDestroy()
    {
        TimeManager.Callback -= OnTimeScaleChange;
    }

    /// OnTimeScaleChange
    /// This function is called by the Time Manager when a timescale change has taken place
    /// Run it manually to update the game object to the time manager's time
    protected virtual void OnTimeScaleChange() {
        SetSpeedAssigned(TimeManager.TimeScale);
    }

    /// SetSpeedAssigned
	/// This function sets our game object time to a new one - taking care of all sorts.
    /// There is lots of checking in here to see if components are attached (if not, we ignore them)
    /// Then we check the timescale, and pause, slow and reset the components accordingly.
    /// Once done with the values required, the function is done.
    protected virtual void SetSpeedAssigned(float _timeScale) {

        // progress through the ifs and add features like audio, particles, and more..
        // If you can think of a component that needs to be slowed/paused/reset, add it in
        // Mecanim and Animations
        if (aniMecanim != null)
        {
			aniMecanim.speed = _timeScale;
        }

        // Particles ( Shuriken Particle System )
        if (psShuriken != null)
        {
	        psShuriken.playbackSpeed = _timeScale;
        }

        // Moving bodies are rescaled from the time scale their motion was last set for.
        float rescale = _timeScale / lastTimeScale;

        // 3D Physics & Rigidbody
        if (rbRigidbody != null)
        {
            // At zero scale the current motion is saved and the body is made kinematic; on resume
            // the saved motion is put back, and a moving body keeps its own. Either is rescaled
            // from the time scale it was last set for.
            if (_timeScale == 0)
            {
                vecSavedSpeed = rbRigidbody.velocity;
                vecSavedSpin = rbRigidbody.angularVelocity;
                rbRigidbody.isKinematic = true;
            }
            else if (_timeScale != 1)
            {
                rbRigidbody.velocity = (rbRigidbody.isKinematic ? vecSavedSpeed : rbRigidbody.velocity) * rescale;
                rbRigidbody.angularVelocity = (rbRigidbody.isKinematic ? vecSavedSpin : rbRigidbody.angularVelocity) * rescale;
                rbRigidbody.isKinematic = (false);
            }
            else
            {
                rbRigidbody.velocity = (rbRigidbody.isKinematic ? vecSavedSpeed : rbRigidbody.velocity) * rescale;
                rbRigidbody.angularVelocity = (rbRigidbody.isKinematic ? vecSavedSpin : rbRigidbody.angularVelocity) * rescale;
                rbRigidbody.isKinematic = (false);
            }
        }

        // 2D Physics & Rigidbody
        if (rbRigidbody2D != null)
        {
                // Same freeze and restore sequence as the 3D body, using the 2D velocity and spin.
                if (_timeScale == 0)
                {
                    vecSavedSpeed2D = rbRigidbody2D.velocity;
                    vecSavedSpin2D = rbRigidbody2D.angularVelocity;
                    rbRigidbody2D.isKinematic = (true);
                }
                else if (_timeScale != 1)
                {
                    rbRigidbody2D.velocity = (rbRigidbody2D.isKinematic ? vecSavedSpeed2D : rbRigidbody2D.velocity) * rescale;
                    rbRigidbody2D.angularVelocity = (rbRigidbody2D.isKinematic ? vecSavedSpin2D : rbRigidbody2D.angularVelocity) * rescale;
                    rbRigidbody2D.isKinematic = (false);
                }
                else
                {
                    rbRigidbody2D.velocity = (rbRigidbody2D.isKinematic ? vecSavedSpeed2D : rbRigidbody2D.velocity) * rescale;
                    rbRigidbody2D.angularVelocity = (rbRigidbody2D.isKinematic ? vecSavedSpin2D : rbRigidbody2D.angularVelocity) * rescale;
                    rbRigidbody2D.isKinematic = (false);
                }
        }

        // Audio
        if (asAudio != null)
        {
			// The pitch never drops below 0.15, so sound stays audible while paused.
			asAudio.pitch = Mathf.Clamp(_timeScale, 0.15f, 2); // keep the pitch between 0.15f and 2
        }

        // Trail Renderer ( maybe not needed )
        if (trailRenderer != null) {
            // Scaling the trail's lifetime with time keeps its length on screen roughly steady; at
            // scale 0 its lifetime is zero.
            trailRenderer.time = savedTrailTime * _timeScale;
        }

        if (_timeScale != 0)
        {
            lastTimeScale = _timeScale;
        }
	}
}
