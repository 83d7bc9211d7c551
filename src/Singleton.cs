using UnityEngine;

/// <summary>
/// The one live T: the one in the scene, or, when there is none, a new GameObject named after T
/// that survives scene loads.
/// </summary>
public static class Singleton<T> where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
