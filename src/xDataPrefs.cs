using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// xData prefs.
/// </summary>
public static class xDataPrefs
{
	/// <summary>
	/// Runs once, before any member is first used, so every group shares this fixed identifier.
	/// </summary>
	static xDataPrefs ()
	{
		Init ("QuaroLix");
	}

	/// <summary>
	/// Unique Identifier.
	/// </summary>
	public static string UniqueIdentifier { get; private set; }
	/// <summary>
	/// Auto save.
	/// </summary>
	public static bool AutoSave { get; set; }
	/// <summary>
	/// The data path.
	/// </summary>
	public static string DataPath { get; private set; }
	
	/// <summary>
	/// Default Factory.
	/// </summary>
	private static xDataFactory Default;
	/// <summary>
	/// The addons.
	/// </summary>
	private static Dictionary<string,xDataFactory> Addons;
	/// <summary>
	/// The class instances.
	/// </summary>
	private static Dictionary<string,xDataFactory> ClassInstances;

	/// <summary>
	/// The ignore.
	/// </summary>
	private static List<string> Ignore;
	
	/// <summary>
	/// Init the specified uid.
	/// </summary>
	/// <param name="uid">Unique Identifier.</param>
	private static void Init (string uid = "")
	{
		// Only the first call sets up state; a later call logs an error and changes nothing.
		if (UniqueIdentifier == null) {
			DEBUG.LogWithTag ("xData", "Initialize.");
			UniqueIdentifier = uid;
			AutoSave = true;
			// Must be set before the factory below is built, because its constructor loads from a
			// path under DataPath.
			DataPath = Application.persistentDataPath;
			// Building the factory reads DataPath/DAT/xData.dat, or writes an empty one if the
			// file is missing or empty. Groups and class instances use the same folder, so a name
			// of "xData" shares this file.
			Default = new xDataFactory ("xData", UniqueIdentifier);
			Addons = new Dictionary<string, xDataFactory> ();
			ClassInstances = new Dictionary<string, xDataFactory> ();
			Ignore = new List<string> ();
		} else {
			DEBUG.LogErrorWithTag ("xData", "Already initialized.");
		}
	}

	/// <summary>
	/// New addon.
	/// </summary>
	/// <param name="index">Index.</param>
	private static void newAddon (string index)
	{
		// The check and the add run under one lock, so two callers cannot add the same index
		// twice.
		lock (Addons) {
			if (!Addons.ContainsKey (index)) {
				Addons.Add (index, new xDataFactory (index, UniqueIdentifier));
				DEBUG.LogWithTag ("xData", string.Format ("A new addon [{0}].", index));
			}
		}
	}

	/// <summary>
	/// Determines whether is auto save the specified index.
	/// </summary>
	/// <returns><c>true</c> if is auto save the specified index; otherwise, <c>false</c>.</returns>
	/// <param name="index">Index.</param>
	public static bool IsAutoSave (string index)
	{
		// The index is a factory name: "xData" for the default group, the index for a group, the
		// key for a class instance.
		return AutoSave && !Ignore.Contains (index);
	}

	/// <summary>
	/// Ignores the auto save.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="ignore">If set to <c>true</c> ignore.</param>
	public static void IgnoreAutoSave (string index, bool ignore)
	{
		if (ignore) {
			if (!Ignore.Contains (index)) {
				Ignore.Add (index);
			}
		} else {
			if (Ignore.Contains (index)) {
				Ignore.Remove (index);
			}
		}
	}

	/// <summary>
	/// Save the specified smart.
	/// </summary>
	/// <param name="smart">If set to <c>true</c> smart.</param>
	public static void Save (bool smart = true)
	{
		// Smart saving writes only when something changed since the last save; otherwise it always
		// writes.
		if (smart) {
			Default.Save2 ();
		} else {
			Default.Save ();
		}
	}

	/// <summary>
	/// Save the specified index and smart.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="smart">If set to <c>true</c> smart.</param>
	public static void Save (string index, bool smart = true)
	{
		// Unlike Set, Get and Remove, this does not create an unknown index; nothing happens.
		if (Addons.ContainsKey (index) && Addons [index] != null) {
			if (smart) {
				Addons [index].Save2 ();
			} else {
				Addons [index].Save ();
			}
		}
	}

	/// <summary>
	/// Saves all.
	/// </summary>
	/// <param name="smart">If set to <c>true</c> smart.</param>
	public static void SaveAll (bool smart = true)
	{
		Save (smart);
		foreach (var kvp in Addons) {
			Save (kvp.Key, smart);
		}
		foreach (var kvp in ClassInstances) {
			SaveClassInstance (kvp.Key, smart);
		}
	}

	/// <summary>
	/// Load this instance.
	/// </summary>
	public static void Load ()
	{
		// Replaces in-memory data with the file and drops unsaved changes; a missing or empty file
		// is written from memory instead.
		Default.Load ();
	}

	/// <summary>
	/// Load the specified index.
	/// </summary>
	/// <param name="index">Index.</param>
	public static void Load (string index)
	{
		if (Addons.ContainsKey (index) && Addons [index] != null) {
			Addons [index].Load ();
		}
	}

	/// <summary>
	/// Loads all.
	/// </summary>
	public static void LoadAll ()
	{
		Load ();
		foreach (var kvp in Addons) {
			Load (kvp.Key);
		}
		foreach (var kvp in ClassInstances) {
			LoadClassInstance (kvp.Key);
		}
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public static void Clear ()
	{
		Default.Clear ();
	}

	/// <summary>
	/// Clear the specified index.
	/// </summary>
	/// <param name="index">Index.</param>
	public static void Clear (string index)
	{
		if (Addons.ContainsKey (index) && Addons [index] != null) {
			Addons [index].Clear ();
		}
	}

	/// <summary>
	/// Clears all.
	/// </summary>
	public static void ClearAll ()
	{
		Clear ();
		foreach (var kvp in Addons) {
			Clear (kvp.Key);
		}
		foreach (var kvp in ClassInstances) {
			ClearClassInstance (kvp.Key);
		}
	}

	/// <summary>
	/// Set the specified key and value.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static int Set (string key, object value)
	{
		// Returns 1 when the key existed and its value was replaced, 0 when it was added.
		return Default.Set (key, value);
	}
	
	/// <summary>
	/// Set the specified index, key and value.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static int Set (string index, string key, object value)
	{
		// The first use of an index creates its group, which loads or creates its file.
		newAddon (index);
		return Addons [index].Set (key, value);
	}
	
	/// <summary>
	/// Get the specified key.
	/// </summary>
	/// <param name="key">Key.</param>
	public static T Get<T> (string key)
	{
		// Gives default(T) when the key is missing or the stored value's type is not exactly T.
		return Get<T> (key, default(T));
	}
	
	/// <summary>
	/// Get the specified index and key.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="key">Key.</param>
	public static T Get<T> (string index, string key)
	{
		return Get<T> (index, key, default(T));
	}
	
	/// <summary>
	/// Get the specified key and def.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="def">Def.</param>
	public static T Get<T> (string key, T def)
	{
		return Default.Get (key, def);
	}
	
	/// <summary>
	/// Get the specified index, key and def.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="key">Key.</param>
	/// <param name="def">Def.</param>
	public static T Get<T> (string index, string key, T def)
	{
		// Reading also creates the group, so reading an index that has no file writes an empty
		// one.
		newAddon (index);
		return Addons [index].Get (key, def);
	}

	/// <summary>
	/// Remove the specified key.
	/// </summary>
	/// <param name="key">Key.</param>
	public static int Remove (string key)
	{
		return Default.Remove (key);
	}

	/// <summary>
	/// Remove the specified index and key.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="key">Key.</param>
	public static int Remove (string index, string key)
	{
		newAddon (index);
		// Returns 1 if the key was removed, 0 if it was not there.
		return Addons [index].Remove (key);
	}

	/// <summary>
	/// Lists the out.
	/// </summary>
	/// <returns>The out.</returns>
	/// <param name="index">Index.</param>
	public static Dictionary<string, object> ListOut (string index)
	{
		// A new dictionary, so changing it does not touch stored data.
		Dictionary<string, object> listout = new Dictionary<string, object> ();

		newAddon (index);
		if (Addons.ContainsKey (index)) {
			var dataPool = Addons [index].DataPool;
			for (int i = 0; i < dataPool.keys.Count; i++) {
				listout.Add (dataPool.keys [i], dataPool.values [i]);
			}
		}
		return listout;
	}

	/// <summary>
	/// New a class instance.
	/// </summary>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <param name="key">Key.</param>
	private static void newClassInstance<T> (string key)
	{
		lock (ClassInstances) {
			if (!ClassInstances.ContainsKey (key)) {
				// The first call for a key fixes its type; later calls with another T reuse this
				// factory and that first type.
				ClassInstances.Add (key, new xDataFactory (key, UniqueIdentifier, typeof(T)));
				DEBUG.LogWithTag ("xData", string.Format ("A new class instance [{0}].", key));
			}
		}
	}

	/// <summary>
	/// Set the class instance.
	/// </summary>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <param name="key">Key.</param>
	/// <param name="instance">Instance.</param>
	public static int SetClassInstance<T> (string key, T instance)
	{
		newClassInstance<T> (key);
		// Returns 1 if an instance was already held, 0 if not.
		return ClassInstances [key].SetClassInstance (key, instance);
	}

	/// <summary>
	/// Gets the class instance.
	/// </summary>
	/// <returns>The class instance.</returns>
	/// <param name="key">Key.</param>
	public static T GetClassInstance<T> (string key)
	{
		newClassInstance<T> (key);
		return ClassInstances [key].GetClassInstance (key, default(T));
	}

	/// <summary>
	/// Gets the class instance.
	/// </summary>
	/// <returns>The class instance.</returns>
	/// <param name="key">Key.</param>
	/// <param name="val">Value.</param>
	public static void GetClassInstance<T> (string key, ref T val)
	{
		newClassInstance<T> (key);
		// val keeps its value when nothing is stored or the stored type is not exactly T.
		val = ClassInstances [key].GetClassInstance (key, val);
	}

	/// <summary>
	/// Removes the class instance.
	/// </summary>
	/// <param name="key">Key.</param>
	public static int RemoveClassInstance (string key)
	{
		// Unlike Get and Set, this does not create an unknown key; it logs and returns -1.
		if (ClassInstances.ContainsKey (key) && ClassInstances [key] != null) {
			return ClassInstances [key].RemoveClassInstance (key);
		} else {
			DEBUG.LogErrorWithTag ("xData", string.Format ("{0} is null!", key));
			return -1;
		}
	}

	/// <summary>
	/// Saves the class instance.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="smart">If set to <c>true</c> smart.</param>
	public static void SaveClassInstance (string key, bool smart)
	{
		if (ClassInstances.ContainsKey (key) && ClassInstances [key] != null) {
			if (smart) {
				ClassInstances [key].Save2 ();
			} else {
				ClassInstances [key].Save ();
			}
		}
	}

	/// <summary>
	/// Loads the class instance.
	/// </summary>
	/// <param name="key">Key.</param>
	public static void LoadClassInstance (string key)
	{
		if (ClassInstances.ContainsKey (key) && ClassInstances [key] != null) {
			ClassInstances [key].Load ();
		}
	}

	/// <summary>
	/// Clears the class instance.
	/// </summary>
	/// <param name="key">Key.</param>
	public static void ClearClassInstance (string key)
	{
		if (ClassInstances.ContainsKey (key) && ClassInstances [key] != null) {
			ClassInstances [key].Clear ();
		}
	}

}
