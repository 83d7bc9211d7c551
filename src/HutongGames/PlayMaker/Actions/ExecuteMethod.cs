/*
 * Calls a public method by name, via reflection, on a component found by type name on the target
 * object. The first run resolves and caches the component, the MethodInfo and its parameter list,
 * and later runs reuse that cache. Before each call, the FsmVar parameters are copied into
 * parametersArray. The result goes into storeResult, and a bool result also sends trueEvent or
 * falseEvent. ErrorCheck fills the same cache in the editor and checks parameter count, parameter
 * types and return type against the method's signature.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;
using System.Reflection;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.ScriptControl)]
    public class ExecuteMethod : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [UIHint(UIHint.Script)]
        [RequiredField]
        public FsmString behaviour;
        [RequiredField]
        [UIHint(UIHint.Method)]
        public FsmString methodName;
        /// <summary>
        /// Values are passed by position, in array order.
        /// </summary>
        [Tooltip("Method paramters. NOTE: these must match the method's signature!")]
        public FsmVar[] parameters;

        [Tooltip("Send event if the result is bool.")]
        [ActionSection("Bool Result Event")]
        public FsmEvent trueEvent;
        public FsmEvent falseEvent;


        [ActionSection("Store Result")]
        [UIHint(UIHint.Variable)]
        [Tooltip("Store the result of the method call.")]
        public FsmVar storeResult;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        /// <summary>
        /// Set once by DoCache. While the component stays alive, later runs reuse it and the cached
        /// method instead of looking them up again.
        /// </summary>
        private UnityEngine.Object cachedBehaviour;
        private Type cachedType;
        private MethodInfo cachedMethodInfo;
        private ParameterInfo[] cachedParameterInfo;
        /// <summary>
        /// Allocated in OnEnter with one slot per parameter and refilled before each call.
        /// </summary>
        private object[] parametersArray;
        private string errorString;

        public override void Reset()
        {
            gameObject = null;
            behaviour = null;
            methodName = string.Empty;
            parameters = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            // Must be allocated before DoMethodExecute, which writes into this array.
            parametersArray = new object[parameters.Length];
            // An exception from the first call is logged, and the action still finishes below
            // unless everyFrame is set.
            try
            {
                DoMethodExecute();
            } catch(Exception e)
            {
                DEBUG.LogError(e.ToString());
            }

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoMethodExecute();
        }

        void DoMethodExecute()
        {
            // get the behaviour on the first run
            
            if (string.IsNullOrEmpty(behaviour.Value))
            {
                // An empty behaviour name ends the action without calling anything.
                Finish();
                return;
            }
            // Uses Unity's object bool check, so a destroyed component also triggers a new lookup.
            if (!cachedBehaviour)
            {
                errorString = string.Empty;
                // If the lookup fails, the collected message is logged and the action ends.
                if (!DoCache())
                {
                    DEBUG.LogError(errorString);
                    Finish();
                    return;
                }
            }

            // Invoke!

            object result = null;
            
            // A method with no parameters is called with null arguments.
            if (cachedParameterInfo.Length == 0)
            {
                result = cachedMethodInfo.Invoke(cachedBehaviour, null);
            }
            else
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    FsmVar fsmVar = parameters[i];
                    // Refreshes each FsmVar from its variable, so every-frame calls pass current
                    // values.
                    fsmVar.UpdateValue();
                    parametersArray[i] = fsmVar.GetValue();
                }
                result = cachedMethodInfo.Invoke(cachedBehaviour, parametersArray);
            }

            // store result

            storeResult.SetValue(result);

            // Example: a method returning true sends trueEvent. A result that is not a bool sends
            // no event.
            if (result is bool)
            {
                Fsm.Event(Convert.ToBoolean(result) ? trueEvent : falseEvent);
            }
        }

        bool DoCache()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            // Finds the component by type name. The as cast leaves null for a component that is
            // not a MonoBehaviour.
            cachedBehaviour = go != null ? go.GetComponent(behaviour.Value) as MonoBehaviour : null;
            if (cachedBehaviour == null)
            {
                errorString += "Behaviour is invalid!\n";
                Finish();
                return false;
            }

            cachedType = cachedBehaviour.GetType();
            // GetMethod matches public methods by name only. An overloaded name makes it throw
            // AmbiguousMatchException.
            cachedMethodInfo = cachedType.GetMethod(methodName.Value);
            if (cachedMethodInfo == null)
            {
                errorString += "Method Name is invalid: " + methodName.Value + "\n";
                Finish();
                return false;
            }
            // Cached so each call can tell whether the method takes no parameters.
            cachedParameterInfo = cachedMethodInfo.GetParameters();
            return true;
        }

        // Error checking - feedback shown in the editor inspector under the action

        public override string ErrorCheck()
        {
            // Fills the same cache a run uses. Returning on any DoCache message stops the checks
            // below from reading unset method info.
            errorString = string.Empty;
            DoCache();
            if (!string.IsNullOrEmpty(errorString))
            {
                return errorString;
            }

            // Example: a method taking (int, string) with one parameter set reports "Method has 2
            // parameters" and "You specified 1".
            if (parameters.Length != cachedParameterInfo.Length)
            {
                return "Parameter count does not match method.\n" +
                       "Method has " + cachedParameterInfo.Length + " parameters.\n" +
                       "You specified " + parameters.Length + " paramaters.";
            }
            for (int i = 0; i < parameters.Length; i++)
            {
                FsmVar fsmVar = parameters[i];
                var fsmVarRealType = fsmVar.RealType;
                var parameterType = cachedParameterInfo[i].ParameterType;
                // Types must be identical, so a subclass, or an int given for a float parameter,
                // is reported as a mismatch.
                if (!ReferenceEquals(fsmVarRealType,parameterType))
                {
                    return "Parameters do not match method signature.\n" +
                           "Parameter " + (i + 1) + " (" + fsmVarRealType + ") " +
                           "should be of type: " + parameterType;
                }
            }

            // A void method requires Store Result to name no variable. For any other method, the
            // stored type must equal the return type exactly.
            if (ReferenceEquals(cachedMethodInfo.ReturnType, typeof(void)))
            {
                // no return?
                if (!string.IsNullOrEmpty(storeResult.variableName))
                {
                    return "Method does not have return.\nSpecify 'none' in Store Result.";
                }
            }
            else if (!ReferenceEquals(cachedMethodInfo.ReturnType,storeResult.RealType))
            {
                return "Store Result is of the wrong type.\nIt should be of type: " + cachedMethodInfo.ReturnType;
            }

            return string.Empty;
        }
    }
}
