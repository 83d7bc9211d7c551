/*
 * Creates one hidden instance of a prefab in Awake, as a child at a configured local position and
 * Z rotation. Show and Hide toggle it and do nothing if instantiation produced no GameObject.
 */
using UnityEngine;

public class GuideFinger : MonoBehaviour
{
	// Config
	public GameObject prefeb;
	public Vector3 position;
	public float angle;

	GameObject go;

	void Awake()
	{
		go		= Instantiate(prefeb) as GameObject;
		if(go != null) {
			go.transform.parent			= transform;
			go.transform.localPosition	= position;
			go.transform.localRotation	= Quaternion.Euler(0, 0, angle);
			go.transform.localScale		= Vector3.one;
			
			go.SetActive(false);
		}
	}

	public void Show()
	{
		if(go)
			go.SetActive(true);
	}

	public void Hide()
	{
		if(go)
			go.SetActive(false);
	}
}
