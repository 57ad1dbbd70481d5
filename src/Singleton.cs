using UnityEngine;

/// <summary>
/// Base of the scene-wide managers. The first instance made becomes IN when it is constructed,
/// so IN does not wait for Awake; a later copy finds the first one there. Destroyed instances
/// fall back to the one the scene holds, or null.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    static T mInstance;

    public Singleton()
    {
        if (mInstance == null)
        {
            mInstance = (T)this;
        }
    }

    public static T IN
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = Object.FindObjectOfType(typeof(T)) as T;
            }
            return mInstance;
        }
    }
}
