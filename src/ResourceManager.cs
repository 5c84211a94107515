/*
 * Keeps two caches of loaded Unity objects: one for character resources keyed by name, and one
 * general cache keyed by "type|name". The general cache is emptied completely once it holds more
 * than 30 entries, and Cleanse empties both.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceType
{
    public const string character = "character";
}


public partial class ResourceManager : MonoSingleton<ResourceManager>
{
    //Dictionary로 구성된 캐시들
    Dictionary<string, Object> _cachedResources = new Dictionary<string, Object>();
    Dictionary<string, Object> _character_objs = new Dictionary<string, Object>();

    //캐싱된 Resource들의 최대 수. 넘어갈 경우 캐싱된 리소스는 리셋한다
    const int _MaxCachedCount = 30;
    const int _MaxCharacterCount = 20;

    protected override void Initialize()
    { }

	public Object Load(string path, bool isCaching = false)
	{
		Debug.Log("ResourceManager Load path" + path);
		return Load<Object>(path, isCaching);
	}

    public void AddResource(string type, string name, bool isCaching, Object loadedResource)
    {
        Debug.Log("ResourceManager AddResource name:" + name);

        if (isCaching == true)
        {
            if(type == ResourceType.character)
            {
                // A character already cached under the same name is kept, and the new object is
                // ignored.
                if(false == _character_objs.ContainsKey(name))
                    _character_objs.Add(name, loadedResource);
            }
            else
            {
                // The clear happens only when the count is already above 30, so the cache can
                // reach 31 entries before the next add empties it.
                if (_cachedResources.Count > _MaxCachedCount)
                    _cachedResources.Clear();
                // Dictionary.Add throws if the same type and name is added twice between clears.
                _cachedResources.Add(type + "|" + name, loadedResource);
            }

        }
    }
    
    public void Cleanse()
    {
        _cachedResources.Clear();
        _character_objs.Clear();
    }
}
