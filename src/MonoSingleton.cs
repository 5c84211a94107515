/*
 * Gives each subclass one lazily found or created instance that survives scene loads. The first
 * Instance read takes an existing component from the scene or builds a named object under a
 * persistent _Managers root, then runs Initialize. Destroy drops the cached reference, so the next
 * read repeats this.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    /// <summary>
    /// Static per closed generic type, so each T keeps its own instance.
    /// </summary>
    protected static T _instance = null;

    protected static GameObject _instanceObject = null;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;

                if (_instance == null)
                {
                    GameObject obj = GameObject.Find("_Managers");

                    if (obj == null)
                    {
                        obj = new GameObject("_Managers");
                        // Only a newly made root is marked persistent; an existing one is reused
                        // as is.
                        DontDestroyOnLoad(obj);

                        obj.transform.parent = null;
                        obj.transform.localPosition = Vector3.zero;
                        obj.transform.localRotation = Quaternion.identity;
                        obj.transform.localScale = Vector3.one;
                    }

                    // _instanceObject is set only here, so Destroy removes objects made on this
                    // path; a found instance keeps its object.
                    _instanceObject = new GameObject();
                    _instance = _instanceObject.AddComponent<T>();
                    _instanceObject.name = _instance.GetType().Name;

                    _instanceObject.transform.parent = obj.transform;

                    DontDestroyOnLoad(_instanceObject);

                    _instance.Initialize();
                }
                else
                {
                    _instance.Initialize();
                }

                return _instance;
            }
            else
            {
                return _instance;
            }
        }
    }

    protected virtual void Initialize() { }

    public virtual void Destroy()
    {
        if (_instance != null)
        {
            _instance = null;
        }

        if (_instanceObject != null)
        {
            Destroy(MonoSingleton<T>._instanceObject);
            MonoSingleton<T>._instanceObject = null;
        }
    }

    private void OnApplicationQuit()
    {
        Destroy();
    }
}
