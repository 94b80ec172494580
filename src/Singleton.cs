using UnityEngine;

/// <summary>
/// Gives a MonoBehaviour one global Instance; when _instance is unset or destroyed, as after a scene
/// reload, the live instance in the scene is found.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T Instance
    {
        get
        {
            if (!_instance)
                _instance = FindObjectOfType<T>();
            return _instance;
        }
    }
}
