/*
 * ResourceManager's loading: a path already cached returns the cached object, else it is loaded
 * from Resources and handed to AddResource, which keeps it when isCaching is set.
 */
using UnityEngine;

public partial class ResourceManager
{
    public T Load<T>(string path, bool isCaching = false) where T : Object
    {
        string type = typeof(T).Name;

        Object cached;
        if (_cachedResources.TryGetValue(type + "|" + path, out cached) || _character_objs.TryGetValue(path, out cached))
        {
            return cached as T;
        }

        T loaded = Resources.Load<T>(path);
        AddResource(type, path, isCaching, loaded);
        return loaded;
    }
}
