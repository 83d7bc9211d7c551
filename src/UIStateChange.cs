/*
 * Passes a UIState to whatever handler is assigned to OnStateChange; with none assigned, Call does
 * nothing.
 */
using UnityEngine;
using System;

public class UIStateChange : MonoBehaviour {
	
	public  Action<UIState> OnStateChange;

	public  void Call(UIState state) {
		if (OnStateChange != null) {
			OnStateChange(state);
		}
	}
}
