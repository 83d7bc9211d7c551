/*
 * Platform fix that overwrites the local scale with the configured vector.
 */
using UnityEngine;

public class PlatformsFixLocalScale : PlatformsFixBase
{
	public Vector3 localScale;

	protected override void fix(){
		transform.localScale = localScale;	
	}
}
