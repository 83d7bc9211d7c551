using UnityEngine;

/// <summary>
/// Called by PersistentCoroutine.FetchRemoteImage with the fetched image.
/// </summary>
public delegate void FRICallback(Texture2D texture);
