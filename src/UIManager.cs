/*
 * Shows views from Prefabs/UI/<name> under the scene's UIRoot, keeps them on a stack whose top gets
 * the back key, and hides them again: destroyed, or kept inactive and reused by the next Show of
 * the same name. Cleanse forgets every view when a scene is left.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIManager : MonoSingleton<UIManager>
{
    private Transform _uiRootTransform = null;

    // Every live view by name, shown or hidden, and the shown ones in the order they came.
    private Dictionary<string, ViewBase> _views = new Dictionary<string, ViewBase>();
    private List<ViewBase> _viewStack = new List<ViewBase>();

    public Transform uiRootTransform
    {
        get
        {
            if (_uiRootTransform == null)
            {
                _uiRootTransform = GameObject.Find("UIRoot").transform;
            }
            return _uiRootTransform;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && _viewStack.Count > 0)
        {
            ViewBase top = _viewStack[_viewStack.Count - 1];
            if (top != null)
            {
                top.BackKeyAction();
            }
        }
    }

    public T Show<T>(Dictionary<string, object> options = null) where T : ViewBase
    {
        return Show(GetViewName<T>(), options) as T;
    }

    public ViewBase Show(string name, Dictionary<string, object> options = null)
    {
        ViewBase view;
        if (!_views.TryGetValue(name, out view) || view == null)
        {
            GameObject prefab = MonoSingleton<ResourceManager>.Instance.Load<GameObject>("Prefabs/UI/" + name, true);
            GameObject obj = Instantiate(prefab, uiRootTransform);
            obj.name = name;
            view = obj.GetComponent<ViewBase>();
            view._viewName = name;
            _views[name] = view;
        }
        else
        {
            view.gameObject.SetActive(true);
            view.transform.SetAsLastSibling();
            _viewStack.Remove(view);
        }

        _viewStack.Add(view);
        view.Initialize(options ?? new Dictionary<string, object>());
        return view;
    }

    public T GetView<T>() where T : ViewBase
    {
        return GetView(GetViewName<T>()) as T;
    }

    public ViewBase GetView(string name)
    {
        ViewBase view;
        _views.TryGetValue(name, out view);
        return view;
    }

    public bool IsTopView(string name)
    {
        return _viewStack.Count > 0 && _viewStack[_viewStack.Count - 1]._viewName == name;
    }

    public void Hide(string name, bool isDestroy = true)
    {
        ViewBase view;
        if (!_views.TryGetValue(name, out view))
        {
            return;
        }

        _viewStack.Remove(view);
        if (isDestroy)
        {
            _views.Remove(name);
            Destroy(view.gameObject);
        }
        else
        {
            view.gameObject.SetActive(false);
        }
    }

    public void Cleanse()
    {
        _viewStack.Clear();
        _views.Clear();
    }

    // Puts Prefabs/Particle/<name> under parent, a world object the view marks.
    public GameObject SetParticleGenerator(Transform parent, string name, ViewBase view)
    {
        GameObject prefab = MonoSingleton<ResourceManager>.Instance.Load<GameObject>("Prefabs/Particle/" + name, true);
        return Instantiate(prefab, parent);
    }

    // The static GetViewName that each view class declares.
    private static string GetViewName<T>() where T : ViewBase
    {
        MethodInfo method = typeof(T).GetMethod("GetViewName", BindingFlags.Public | BindingFlags.Static);
        return (string)method.Invoke(null, null);
    }
}
