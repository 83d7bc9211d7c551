/*
 * Answers the global "SimulateTouchWithMouse" query with this component's flag. The handler exists
 * only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.lanbenex.ufps
{
    public class NGUIManager : MonoBehaviour
    {
        public bool SimulateTouchWithMouse = true;

        protected virtual void Awake()
        {
            // Outside the editor the flag is always forced on, so only an editor session can turn
            // mouse simulation off.
            if (!Application.isEditor)
                SimulateTouchWithMouse = true;
        }

        protected virtual void OnEnable()
        {

            vp_GlobalEventReturn<bool>.Register("SimulateTouchWithMouse", CheckMouseSimulationMode);

        }

        protected virtual void OnDisable()
        {

            vp_GlobalEventReturn<bool>.Unregister("SimulateTouchWithMouse", CheckMouseSimulationMode);

        }

        protected virtual bool CheckMouseSimulationMode()
        {

            return SimulateTouchWithMouse;

        }
    }

}
