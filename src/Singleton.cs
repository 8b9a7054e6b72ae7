/*
 * Gives each MonoBehaviourExtend subclass T one shared instance, reached through Instance. The
 * first access finds an existing T in the scene, or creates a GameObject named "(singleton) " plus
 * the type name that holds one, and during play keeps it across scene loads. Awake destroys the
 * GameObject of any copy that is not the cached instance. OnDestroy clears the cache when the
 * current instance goes. After OnApplicationQuit, Instance returns null. IsExistInstance reads the
 * cache without creating anything.
 */
using System;

public class Singleton<T> : MonoBehaviourExtend where T : MonoBehaviourExtend
{
    private static T _instance = default(T);

    private static object _lock = new object();

    private static bool applicationIsQuitting = false;

    public static T Instance
    {
        get
        {
            // Once the quit flag is set, Instance never searches or creates again, so code running
            // during shutdown gets null instead of a new object.
            if (Singleton<T>.applicationIsQuitting)
            {
                return default(T);
            }
            object lockObject = Singleton<T>._lock;
            T result;
            // The lock makes the check-then-find-or-create step run for one caller at a time.
            lock (lockObject)
            {
                bool instanceMissing = Singleton<T>._instance == null;
                if (instanceMissing)
                {
                    Singleton<T>._instance = (T)((object)UnityEngine.Object.FindObjectOfType(typeof(T)));
                    // If more than one T exists, the first one found is cached and returned
                    // without being marked DontDestroyOnLoad.
                    bool hasDuplicates = UnityEngine.Object.FindObjectsOfType(typeof(T)).Length > 1;
                    if (hasDuplicates)
                    {
                        result = Singleton<T>._instance;
                        return result;
                    }
                    bool instanceFound = !(Singleton<T>._instance == null);
                    if (instanceFound)
                    {
                        bool isPlaying = UnityEngine.Application.isPlaying;
                        if (isPlaying)
                        {
                            UnityEngine.Object.DontDestroyOnLoad(Singleton<T>._instance.gameObject);
                        }
                    }
                    else
                    {
                        // No T exists in the scene, so a new GameObject is built to hold one. It
                        // is marked DontDestroyOnLoad only in play mode.
                        UnityEngine.GameObject gameObject = new UnityEngine.GameObject();
                        Singleton<T>._instance = gameObject.AddComponent<T>();
                        gameObject.name = "(singleton) " + typeof(T).ToString();
                        bool isPlayingAfterCreate = UnityEngine.Application.isPlaying;
                        if (isPlayingAfterCreate)
                        {
                            UnityEngine.Object.DontDestroyOnLoad(gameObject);
                        }
                    }
                }
                result = Singleton<T>._instance;
            }
            return result;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Reading Instance here caches this object if nothing is cached yet. If a different
        // instance is cached, this whole GameObject is destroyed, including any other components
        // on it.
        T instance = Singleton<T>.Instance;
        bool isDuplicate = instance != this;
        if (isDuplicate)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        // Only the cached instance clears the static reference, so destroying a duplicate leaves
        // the real one in place.
        T instance = Singleton<T>.Instance;
        bool isCurrent = instance == this;
        if (isCurrent)
        {
            Singleton<T>._instance = default(T);
        }
    }

    protected virtual void OnApplicationQuit()
    {
        // Sets the quit flag, which makes every later Instance call return null.
        Singleton<T>._instance = default(T);
		Singleton<T>.applicationIsQuitting = true;
    }
	
    /// <summary>
    /// Unlike Instance, this never finds or creates an object, so it is usable during teardown.
    /// </summary>
    public static bool IsExistInstance()
    {
        return null != Singleton<T>._instance;
    }
}
