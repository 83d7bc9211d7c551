using UnityEngine;

// This Component will allow you to assign an instance 
// of any Visual for this Ragdoll at runtime.
public class Ragdoll : MonoBehaviour {
    // Constant color for GUI messages:
    public static readonly Color COLOR = new Color(1.0f, 0, 0.5f, 1);
    /// <summary>
    /// If this is unset, Init builds no records and Bind always fails.
    /// </summary>
    [SerializeField]
    private Rigidbody m_ForceRBody; // Rigidbody that receives every force applied to the ragdoll

    // This will describe one rigidbody, belonging
    // to a virtual skeleton:
    private class Record {
        public Transform m_Dst; // From bound skeleton
        public Joint m_Joint; // Only associated with non-leaf nodes
        public Rigidbody m_RBody;
        /// <summary>
        /// Saved because TurnOff clears connectedBody; TurnOn restores it from here.
        /// </summary>
        public Rigidbody m_RBody2; // To make joints revivable
        public Transform m_Src; // From this Ragdoll object
    }

    public GameObject GameObj { get; private set; }

    // Simulated version:
    private Record[] m_Records;

    private GameObject m_Visual;

    // Applies a given force to the ragdoll:
    public void ApplyForce(Vector3 force, ForceMode forceMode = ForceMode.Force) {
        // Forces are dropped while the ragdoll is off.
        if (enabled) {
            m_ForceRBody.AddForce(PhysicsUtils.CorrectForceSize(force), forceMode);
        }
    }

    private void Awake() {
        Init();
        // Disabled so LateUpdate does not drive the visual before TurnOn.
        enabled = false;
        // Thus we'll activate it later:
    }

    // Binds the Ragdoll to a visual representation (typically, this object
    // will reference the source of the ragdoll). Returns false if it fails:
    public bool Bind(GameObject visual) {
        if (visual == null || m_Records == null) {
            return false;
        }

        var root = visual.transform;
        for (int i = 0; i < m_Records.Length; ++i) {
            Record rcd = m_Records[i];
            // Bones are matched by name. One missing name fails the whole bind.
            rcd.m_Dst = root.FindChildByName(rcd.m_Src.name);
            if (rcd.m_Dst == null) {
                UnBind();
                return false;
            }
        }
        m_Visual = visual;
        return true;
    }

    // Adds/Removes a given collider (to use with Collider.IgnoreCollision):
    public void IgnoreCollisionWith(Collider Other, bool Ignore = true) {
        int i = m_Records.SafeLength();
        while (i-- > 0) {
            Physics.IgnoreCollision(m_Records[i].m_RBody.collider, Other, Ignore);
        }
    }

    // Acquires all rigidbodies from the GameObject being tagged:
    private void Init() {
        if (m_ForceRBody != null) {
            GameObj = gameObject;
            // Includes a rigidbody on this object itself, so every body here is treated as a bone.
            Rigidbody[] bodies = GameObj.GetComponentsInChildren<Rigidbody>();
            var count = bodies.SafeLength();
            if (count > 0) {
                m_Records = new Record[count];
                for (int i = 0; i < count; ++i) {
                    var rcd = m_Records[i] = new Record();
                    rcd.m_RBody = bodies[i];
                    rcd.m_Src = rcd.m_RBody.transform;
                    rcd.m_Joint = rcd.m_Src.GetComponent<Joint>();
                    rcd.m_RBody2 = rcd.m_Joint == null ? null : rcd.m_Joint.connectedBody;
                }
            }
        }
    }

    /// <summary>
    /// Runs after animation each frame, so physics pose overrides the animated bones while enabled.
    /// </summary>
    private void LateUpdate() {
        SyncVisual();
    }

    private void OnDrawGizmos() {
    }

    // Sets a ragdoll to the binded visual's state:
    public void SyncRagdoll() {
        // Copies in the opposite direction to SyncVisual: visual to ragdoll.
        if (m_Visual != null) {
            for (int i = 0; i < m_Records.Length; ++i) {
                Record rcd = m_Records[i];
                rcd.m_Src.position = rcd.m_Dst.position;
                rcd.m_Src.rotation = rcd.m_Dst.rotation;
            }
        }
    }

    // Sets visual according to the current ragdoll state:
    private void SyncVisual() {
        if (m_Visual != null) {
            for (int i = 0; i < m_Records.Length; ++i) {
                Record rcd = m_Records[i];
                rcd.m_Dst.position = rcd.m_Src.position;
                rcd.m_Dst.rotation = rcd.m_Src.rotation;
            }
        }
    }

    // This switch off the ragdoll entirely:
    public void TurnOff() {
        var i = m_Records.SafeLength();
        while (i-- > 0) {
            var rec = m_Records[i];
            // Joints are detached and bodies put to sleep so the inactive ragdoll does not
            // simulate.
            rec.m_RBody.isKinematic = true;
            if (rec.m_Joint != null) {
                rec.m_Joint.connectedBody = null;
            }
            rec.m_RBody.Sleep();
        }
        enabled = false;
    }

    // Turns ragdoll on for the specified bound visual's root:
    public void TurnOn() {
        if (m_Visual != null) {
            enabled = true;
            for (int i = 0; i < m_Records.Length; ++i) {
                Record rcd = m_Records[i];
                // Each body takes the visual's pose with zero velocity, so it starts from rest
                // before its joint is reconnected.
                rcd.m_RBody.isKinematic = false;
                rcd.m_Src.position = rcd.m_Dst.position;
                rcd.m_Src.rotation = rcd.m_Dst.rotation;
                rcd.m_RBody.velocity = Vector3.zero;
                rcd.m_RBody.angularVelocity = Vector3.zero;
                if (rcd.m_Joint != null) {
                    rcd.m_Joint.connectedBody = rcd.m_RBody2;
                }
            }
        }
    }

    // Unbinds visual:
    public void UnBind() {
        if (m_Visual != null) {
            // Switched off first so no physics keeps driving bones being released.
            if (enabled)
                TurnOff();
            m_Visual = null;
            foreach (Record rcd in m_Records) {
                rcd.m_Dst = null;
            }
        }
    }
}
