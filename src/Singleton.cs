using UnityEngine;

/// <summary>
/// The one instance of T: for a MonoBehaviour the active one in the scene, else one made on first
/// use.
/// </summary>
public static class Singleton<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
            {
                return Object.FindObjectOfType(typeof(T)) as T;
            }
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
