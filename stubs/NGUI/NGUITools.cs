// Stand-in for NGUI's NGUITools and NGUIDebug (no NGUI here): the helpers the game calls.
using UnityEngine;

public static class NGUITools
{
	// Kept in PlayerPrefs "Sound" (1 when never set).
	public static float soundVolume
	{
		get { return PlayerPrefs.GetFloat("Sound", 1f); }
		set { PlayerPrefs.SetFloat("Sound", value); }
	}

	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}

	// One more than the deepest widget under go (0 when there is none).
	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static void SetActiveSelf(GameObject go, bool state) { if (go != null && go.activeSelf != state) go.SetActive(state); }
}

public static class NGUIDebug
{
	public static void Log(params object[] objs) { Debug.Log(string.Join(", ", objs)); }
}
