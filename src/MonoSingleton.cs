/*
 * Lazily creates one shared T. On the first ShareInstance access it finds or creates a GameObject
 * named "MonoSingleton", adds T to it, and caches the result for later calls.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T:MonoBehaviour
{
    private static T _instance;
    public static T ShareInstance
    {
        get
        {
            if(_instance == null)
            {
                var monoSingGO = GameObject.Find("MonoSingleton");

                if (monoSingGO == null)
                {
                    monoSingGO = new GameObject("MonoSingleton");
                }

                _instance = monoSingGO.AddComponent<T>();
            }

            return _instance;
        }
    }
}
