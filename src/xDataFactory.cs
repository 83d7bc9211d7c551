using System;

/// <summary>
/// x data factory.
/// </summary>
public class xDataFactory
{
	/// <summary>
	/// Initializes a new instance of the <see cref="xDataFactory"/> class.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="uid">Unique Identifier.</param>
	public xDataFactory (string name, string uid) : this (name, uid, typeof(object))
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="xDataFactory"/> class.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="uid">Unique Identifier.</param>
	/// <param name="type">Type.</param>
	public xDataFactory (string name, string uid, Type type)
	{
		// Name and pool must be set before Load, because the path uses the name and a missing file
		// saves this empty pool.
		xName = name;
		xObject = new xDataPool (uid);
		xType = type;
		Load ();
	}
	
	/// <summary>
	/// Name.
	/// </summary>
	private string xName;
	/// <summary>
	/// The object.
	/// </summary>
	private xDataPool xObject;
	/// <summary>
	/// Is changed.
	/// </summary>
	private bool isChanged;
	/// <summary>
	/// The key.
	/// </summary>
	private string xKey;
	/// <summary>
	/// The instance.
	/// </summary>
	private object xInstance;
	/// <summary>
	/// The type.
	/// </summary>
	private Type xType;

	/// <summary>
	/// Name.
	/// </summary>
	public string Name {
		get {
			return xName;
		}
	}

	/// <summary>
	/// Gets the data pool.
	/// </summary>
	/// <value>The data pool.</value>
	public xDataPool DataPool {
		get {
			return xObject;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is class instance.
	/// </summary>
	/// <value><c>true</c> if this instance is class instance; otherwise, <c>false</c>.</value>
	private bool IsClassInstance {
		get {
			return !string.IsNullOrEmpty (xKey);
		}
	}

	/// <summary>
	/// Gets the data path.
	/// </summary>
	/// <returns>The data path.</returns>
	private string GetDataPath ()
	{
		// For name "xData" this gives DataPath + "/DAT/xData.dat".
		return xDataPrefs.DataPath + "/DAT/" + xName + ".dat";
	}

	/// <summary>
	/// Save this instance.
	/// </summary>
	public void Save ()
	{
		// The instance is stored as a JSON string inside the pool; with no key it is written as
		// null, so the file holds no instance.
		xObject.instance = IsClassInstance ? xDataIO.Serialize (xInstance, xType) : null;
		xDataIO.Save (GetDataPath (), xDataIO.Serialize<xDataPool> (xObject));
		isChanged = false;
	}

	/// <summary>
	/// Smart save.
	/// </summary>
	public void Save2 ()
	{
		if (isChanged) {
			Save ();
		}
	}

	/// <summary>
	/// Load this instance.
	/// </summary>
	public void Load ()
	{
		string xString = xDataIO.Load (GetDataPath ());
		if (!string.IsNullOrEmpty (xString)) {
			// The pool read from the file replaces the in-memory one, including its
			// uniqueIdentifier.
			xObject = xDataIO.Deserialize<xDataPool> (xString);
			if (!string.IsNullOrEmpty (xObject.instance)) {
				// A loaded instance is keyed by this factory's name.
				xKey = xName;
				xInstance = xDataIO.Deserialize (xObject.instance, xType);
			}
		} else if (xObject != null)
			Save ();
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear ()
	{
		// finally marks the data changed and auto-saves even if clearing throws. Clearing xKey
		// also drops the class instance.
		try {
			xObject.keys.Clear ();
			xObject.values.Clear ();
			xKey = null;
		} finally {
			isChanged = true;
			if (xDataPrefs.IsAutoSave (xName))
				Save2 ();
		}
	}

	/// <summary>
	/// Set the specified key and value.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public int Set (string key, object value)
	{
		try {
			if (xObject.keys.Contains (key)) {
				// keys and values are parallel lists, so the value at the key's index is replaced
				// in place.
				xObject.values [xObject.keys.IndexOf (key)] = value;
				return 1;
			}
			xObject.keys.Add (key);
			xObject.values.Add (value);
			return 0;
		} finally {
			// Runs after the return value is fixed, so the save finishes before the caller gets 0
			// or 1.
			isChanged = true;
			if (xDataPrefs.IsAutoSave (xName))
				Save2 ();
		}
	}

	/// <summary>
	/// Get the specified key and def.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="def">Def.</param>
	public T Get<T> (string key, T def)
	{
		if (xObject.keys.Contains (key)) {
			Type type = typeof(T);
			object o = xObject.values [xObject.keys.IndexOf (key)];
			// Needs an exact type match with no conversion, so a stored int read as long, or a
			// subclass, returns def.
			if (o != null && o.GetType () == type) {
				return (T)o;
			}
			return def;
		}
		return def;
	}

	/// <summary>
	/// Remove the specified key.
	/// </summary>
	/// <param name="key">Key.</param>
	public int Remove (string key)
	{
		// A missing key returns 0 without marking a change or saving.
		if (xObject.keys.Contains (key)) {
			try {
				// The value goes first because its index is found in keys; removing the key first
				// would lose that index.
				xObject.values.RemoveAt (xObject.keys.IndexOf (key));
				xObject.keys.Remove (key);
				return 1;
			} finally {
				isChanged = true;
				if (xDataPrefs.IsAutoSave (xName))
					Save2 ();
			}
		}
		return 0;
	}

	/// <summary>
	/// Set the class instance.
	/// </summary>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <param name="key">Key.</param>
	/// <param name="instance">Instance.</param>
	public int SetClassInstance<T> (string key, T instance)
	{
		try {
			// Evaluated before finally sets xKey, so 1 means an instance was already held before
			// this call.
			return IsClassInstance ? 1 : 0;
		} finally {
			xKey = key;
			xInstance = instance;
			isChanged = true;
			if (xDataPrefs.IsAutoSave (xName))
				Save2 ();
		}
	}

	/// <summary>
	/// Gets the class instance.
	/// </summary>
	/// <returns>The class instance.</returns>
	/// <param name="key">Key.</param>
	/// <param name="def">Def.</param>
	public T GetClassInstance<T> (string key, T def)
	{
		if (IsClassInstance) {
			Type type = typeof(T);
			object o = xInstance;
			if (o != null && o.GetType () == type) {
				return (T)o;
			}
			return def;
		}
		return def;
	}

	/// <summary>
	/// Removes the class instance.
	/// </summary>
	/// <param name="key">Key.</param>
	public int RemoveClassInstance (string key)
	{
		try {
			return IsClassInstance ? 1 : 0;
		} finally {
			xKey = null;
			isChanged = true;
			if (xDataPrefs.IsAutoSave (xName))
				Save2 ();
		}
	}
}
