/*
 * Every time the component is enabled, runs fix when Platforms.Is returns true for the list, or
 * when it returns false if reverse is set.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PlatformsFixBase : MonoBehaviour
{
	public bool reverse;
	public List<Platform> platforms;

	void OnEnable() {
		bool fix = reverse
			? !Platforms.Is( platforms.ToArray() )
			:  Platforms.Is( platforms.ToArray() );

		if( fix ){
			this.fix();
		}
	}

	protected abstract void fix();
}
