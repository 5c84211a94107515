// Stand-in for the Unity engine: UnityEvent and UnityAction (run-time listeners only).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        // Not serialized, so a copied object starts without the listeners added at run time.
        List<UnityAction> _calls;

        public void AddListener(UnityAction call) => (_calls ??= new List<UnityAction>()).Add(call);
        public void RemoveAllListeners() => _calls?.Clear();

        public void Invoke()
        {
            if (_calls == null) return;
            foreach (var call in _calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> _calls;

        public void AddListener(UnityAction<T0> call) => (_calls ??= new List<UnityAction<T0>>()).Add(call);
        public void RemoveAllListeners() => _calls?.Clear();

        public void Invoke(T0 arg0)
        {
            if (_calls == null) return;
            foreach (var call in _calls.ToArray()) call(arg0);
        }
    }
}
