/*
 * Exposes the last awakened HUDRoot's transform through a static field.
 */
using UnityEngine;

public class HUDRoot : MonoBehaviour
{
	public static Transform go;

	private void Awake()
	{
		go = base.transform;
	}
}
