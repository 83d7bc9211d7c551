using System.Collections.Generic;

/// <summary>
/// x data pool.
/// </summary>
public class xDataPool
{
	/// <summary>
	/// Initializes a new instance of the <see cref="xDataPool"/> class.
	/// </summary>
	public xDataPool ()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="xDataPool"/> class.
	/// </summary>
	/// <param name="uid">Unique Identifier.</param>
	public xDataPool (string uid)
	{
		uniqueIdentifier = uid;
		// keys and values are parallel, so values[i] belongs to keys[i]. instance holds the class
		// instance as JSON, or null. The parameterless constructor leaves every field null.
		keys = new List<string> ();
		values = new List<object> ();
	}

	/// <summary>
	/// Unique Identifier.
	/// </summary>
	public string uniqueIdentifier;
	/// <summary>
	/// Keys.
	/// </summary>
	public List<string> keys;
	/// <summary>
	/// Values.
	/// </summary>
	public List<object> values;
	/// <summary>
	/// The instance.
	/// </summary>
	public string instance;
}
