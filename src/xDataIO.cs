using System;
using UnityEngine;
using System.IO;
using FullSerializer;

/// <summary>
/// x data I.O..
/// </summary>
public static class xDataIO
{
	/// <summary>
	/// Initializes the <see cref="xDataIO"/> class.
	/// </summary>
	static xDataIO ()
	{
	}

	/// <summary>
	/// Serialize the specified xObject.
	/// </summary>
	/// <param name="xObject">Object.</param>
	public static string Serialize<T> (T xObject)
	{
		// Uses the static type T, not the object's runtime type.
		return Serialize (xObject, typeof(T));
	}

	/// <summary>
	/// Serialize the specified xObject and xType.
	/// </summary>
	/// <param name="xObject">Object.</param>
	/// <param name="xType">Type.</param>
	public static string Serialize (object xObject, Type xType)
	{
		fsSerializer _serializer = new fsSerializer ();
		fsData _data;
		
		// Throws if serializing fails or reports any warning.
		_serializer.TrySerialize (xType, xObject, out _data).AssertSuccessWithoutWarnings ();
		return fsJsonPrinter.CompressedJson (_data);
	}

	/// <summary>
	/// Deserialize the specified xString.
	/// </summary>
	/// <param name="xString">String.</param>
	public static T Deserialize<T> (string xString)
	{
		return (T)Deserialize (xString, typeof(T));
	}

	/// <summary>
	/// Deserialize the specified xString and xType.
	/// </summary>
	/// <param name="xString">String.</param>
	/// <param name="xType">Type.</param>
	public static object Deserialize (string xString, Type xType)
	{
		object deserialized = null;

		fsData data = fsJsonParser.Parse (xString);

		var deserializer = new fsSerializer ();
		// Throws if deserializing fails or reports any warning.
		deserializer.TryDeserialize (data, xType, ref deserialized).AssertSuccessWithoutWarnings ();

		return deserialized;
	}

	/// <summary>
	/// Encrypt the specified eString.
	/// </summary>
	/// <param name="eString">E string.</param>
	public static string Encrypt (string eString)
	{
		// Save writes through Encrypt and Load reads through Decrypt, so whatever one does the
		// other must undo.
		return eString;
	}

	/// <summary>
	/// Decrypt the specified dString.
	/// </summary>
	/// <param name="dString">D string.</param>
	public static string Decrypt (string dString)
	{
		return dString;
	}
	
	/// <summary>
	/// Save the specified path and data.
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="data">Data.</param>
	public static void Save (string path, string data)
	{
		// Creates the DAT folder on the first write; does nothing if it already exists.
		Directory.CreateDirectory (Path.GetDirectoryName (path));
		// Replaces any existing file at path.
		StreamWriter output = File.CreateText (path);
		output.Write (Encrypt (data));
		output.Close ();
	}

	/// <summary>
	/// Load the specified path.
	/// </summary>
	/// <param name="path">Path.</param>
	public static string Load (string path)
	{
		if (File.Exists (path)) {
			StreamReader reader = File.OpenText (path);
			string data = reader.ReadToEnd ();
			reader.Close ();
			// An empty file returns empty without Decrypt, and callers treat that as no data, the
			// same as a missing file.
			if (string.IsNullOrEmpty (data))
				return string.Empty;
			return Decrypt (data);
		} else {
			return string.Empty;
		}
	}
}
