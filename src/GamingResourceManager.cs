using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 游戏资源管理器，用于动态加载、管理或卸载游戏中的资源，非prefab/资源实例池
/// </summary>
public class GamingResourceManager : MonoBehaviour {

	/// <summary>
	/// Caches results by type and path, including null results, so a missing resource is looked
	/// up only once.
	/// </summary>
	Dictionary<string, System.Object> resources = new Dictionary<string, System.Object>();
	
	/// <summary>
	/// 访问实例的静态属性，返回单例实例.
	/// </summary>
	public static GamingResourceManager Instance
	{
		get
		{
			return Singleton<GamingResourceManager>.Instance;
		}
	}
	
	//destroy
	public static void Destroy()
	{
	}
	
	/// <summary>
	/// 动态加载资源
	/// </summary>
	/// <returns>The load.</returns>
	/// <param name="resourcePath">Resource path.</param>
	/// <typeparam name="T">资源类型</typeparam>
	public static T Load<T>(string resourcePath) where T : UnityEngine.Object
	{
		// Returns null when no singleton instance is available.
		if(Instance == null)
			return null;
		System.Object res = null; 
		string key = typeof(T) + ":" + resourcePath;
		if(!Instance.resources.TryGetValue(key, out res))
		{
			res = Resources.Load<T>(resourcePath);
			Instance.resources.Add(key, res);
		}
		return res as T;
	}
	
	/// <summary>
	/// 动态加载路径下的全部资源
	/// </summary>
	/// <returns>The load.</returns>
	/// <param name="resourcePath">Resource path.</param>
	/// <typeparam name="T">资源类型</typeparam>
	public static T[] LoadAll<T>(string resourcePath) where T : UnityEngine.Object
	{
		if(Instance == null)
			return null;
		System.Object res = null; 
		string key = typeof(T[]) + ":" + resourcePath;
		if(!Instance.resources.TryGetValue(key, out res))
		{
			T[] arr = Resources.LoadAll<T>(resourcePath);
			// An empty result is cached as null, so callers get null rather than an empty array.
			if(arr != null && arr.Length >0)
				res = arr;
			Instance.resources.Add(key, res);
		}
		return res as T[];
	}

	//OnDestroy
	void OnDestroy()
	{
		resources.Clear();
		// Clearing the cache first drops its references, so the unload can free those assets.
		Resources.UnloadUnusedAssets();
	}
}
