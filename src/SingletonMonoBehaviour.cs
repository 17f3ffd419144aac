/*
 * Base class for scene components of which one instance is used. Instance returns the stored
 * object; when none is stored, it searches the loaded scenes and logs an error if none is found.
 * Awake keeps the first instance it sees. On any later instance, Destroy(this) removes only the
 * script, so that GameObject stays.
 */
using UnityEngine;


public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                var type = typeof(T);
                instance = (T)FindObjectOfType(type);

                if (instance == null)
                {
                    Debug.LogError(type + " をアタッチしているGameObjectはありません");
                }
            }

            return instance;
        }
    }

    protected virtual void Awake()
    {
            
        CheckInstance();
    }

    /// <summary>
    /// CheckInstance
    /// </summary>
    /// <returns>インスタンスが空ならtrue、すでにインスタンスが入っていたら、false</returns>
    protected bool CheckInstance()
    {
        if (instance == null)
        {
            // The first object to run Awake becomes the instance, even before anything reads
            // Instance.
            instance = this as T;
            return true;
        }
            
            
        if (Instance == this)
        {
            return true;
        }
        Destroy(this);
        return false;
            
    }
}
