/*
 * Platform fix that overwrites the local position with the configured vector.
 */
using UnityEngine;

public class PlatformsFixLocalPosition : PlatformsFixBase
{
	public Vector3 localPosition;

	protected override void fix(){
		transform.localPosition = localPosition;	
	}
}
