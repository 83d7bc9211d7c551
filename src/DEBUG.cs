/*
 * Routes Unity's console logging and scene-view line and ray drawing through one static switch,
 * Disabled, that silences them all at once. Each public overload forwards to a private worker
 * (doLog, doDrawLine or doDrawRay), which checks the switch before calling Unity's Debug. Shorter
 * overloads fill in white, a zero duration and depth testing.
 */
using UnityEngine;

public class DEBUG
{
	/// <summary>
	/// Shared by every call; it starts false, so output stays on until something sets it.
	/// </summary>
	public static bool Disabled { get; set; }

	private enum LogLevel
	{
		Undefined,
		Warning,
		Error
	}

	/// <summary>
	/// Level picks the Unity Debug method to call; the Disabled check comes first, so a silenced
	/// call does no string formatting.
	/// </summary>
	private static void doLog(LogLevel level, string tag, object message, Object context)
	{
		if (Disabled) {
			return;
		}
		// With tag "AI" and message "hit" the output is "[AI] hit"; a null or empty tag leaves the
		// message object as passed, not turned into a string here.
		if (! string.IsNullOrEmpty(tag)) {
			message = string.Format("[{0}] {1}", tag, message);
		}
		switch (level) {
			case LogLevel.Undefined:
				Debug.Log(message, context);
				break;
			case LogLevel.Warning:
				Debug.LogWarning(message, context);
				break;
			case LogLevel.Error:
				Debug.LogError(message, context);
				break;
		}
	}

	public static void LogWithTag(string tag, object message, Object context = null)
	{
		doLog(LogLevel.Undefined, tag, message, context);
	}
	
	public static void Log(object message, Object context = null)
	{
		// A null tag skips the prefix, so the output matches a plain Debug.Log.
		LogWithTag(null, message, context);
	}

	public static void LogWarningWithTag(string tag, object message, Object context = null)
	{
		doLog(LogLevel.Warning, tag, message, context);
	}
	
	public static void LogWarning(object message, Object context = null)
	{
		LogWarningWithTag(null, message, context);
	}
	
	public static void LogErrorWithTag(string tag, object message, Object context = null)
	{
		doLog(LogLevel.Error, tag, message, context);
	}
	
	public static void LogError(object message, Object context = null)
	{
		LogErrorWithTag(null, message, context);
	}
	
	private static void doDrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
	{
		if (Disabled) {
			return;
		}
		Debug.DrawLine(start, end, color, duration, depthTest);
	}
	
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
	{
		doDrawLine(start, end, color, duration, depthTest);
	}
	
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
	{
		doDrawLine(start, end, color, duration, true);
	}
	
	public static void DrawLine(Vector3 start, Vector3 end, Color color)
	{
		// In Unity a duration of zero draws the line for a single frame.
		doDrawLine(start, end, color, 0.0f, true);
	}
	
	public static void DrawLine(Vector3 start, Vector3 end)
	{
		doDrawLine(start, end, Color.white, 0.0f, true);
	}

	private static void doDrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
	{
		if (Disabled) {
			return;
		}
		// dir is an offset, not an endpoint: the ray runs from start to start + dir.
		Debug.DrawRay(start, dir, color, duration, depthTest);
	}

	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
	{
		doDrawRay(start, dir, color, duration, depthTest);
	}
	
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
	{
		doDrawRay(start, dir, color, duration, true);
	}
	
	public static void DrawRay(Vector3 start, Vector3 dir, Color color)
	{
		doDrawRay(start, dir, color, 0.0f, true);
	}
	
	public static void DrawRay(Vector3 start, Vector3 dir)
	{
		doDrawRay(start, dir, Color.white, 0.0f, true);
	}
}
