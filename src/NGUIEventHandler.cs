/*
 * Forwards NGUI clicks on this GameObject to a list of EventDelegates set in the inspector,
 * replacing any onClick already assigned on its listener.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 接受NGUI的message
/// </summary>
public class NGUIEventHandler : MonoBehaviour
{
	UIEventListener listener;

	public List<EventDelegate> onClick	= new List<EventDelegate>();

	void Awake()
	{
		listener = UIEventListener.Get(gameObject);
		listener.onClick = (go) => {
			EventDelegate.Execute(onClick);
		};
	}
}
