using UnityEngine;

// Wrapper for GameObjectUtils methods
public static class TransformExtension
{
	static public Transform FindChildByName (this Transform inTransform, string inName)
	{
		return GameObjectUtils.FindChildByName (inTransform, inName);
	}

	// Why this function needed?
	// Answer:
	// GetComponentInChildred cannot find components in child hidden objects which named with "." or "_" at begining.
	static public T GetChildComponent<T> (this Transform inTransform, string inName) where T : UnityEngine.Component
	{
		// Only the named child's own component is returned; that child's descendants are not
		// searched.
		return inTransform.FindChildByName (inName).GetComponent<T> ();
	}
}
