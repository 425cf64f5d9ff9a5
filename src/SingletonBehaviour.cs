/*
 * Finds the scene's T on first read and caches it; while none exists it returns null and searches
 * again on every read.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T:MonoBehaviour
{
    static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null) {
                _instance = GameObject.FindObjectOfType<T>();
            }
            return _instance;
        }
        private set
        {
            _instance = value;
        }
    }
}
