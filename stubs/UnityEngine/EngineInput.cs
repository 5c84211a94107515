// Stand-in for the Unity engine: the player's input feed (keys, pointer events sent to UI handlers), part of Engine.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>A key goes down; Input sees it at the next frame.</summary>
        public static void KeyDown(KeyCode key) => InputState.Queue(key, true);
        /// <summary>A key comes up; Input sees it at the next frame.</summary>
        public static void KeyUp(KeyCode key) => InputState.Queue(key, false);
        /// <summary>Down during the next frame, up during the frame after.</summary>
        public static void PressKey(KeyCode key)
        {
            InputState.Queue(key, true);
            InputState.Queue(key, false, 1);
        }

        // Called by the frame loop at the start of every frame.
        static partial void BeginFrameInput() => InputState.FrameBegin();

        /// <summary>The pointer presses at the object's position plus offset.</summary>
        public static void PointerDown(GameObject go, Vector2 offset)
        {
            if (go == null || !go.activeInHierarchy) return;
            Vector2 pos = (Vector2)go.transform.position + offset;
            var ev = new PointerEventData
            {
                position = pos, eligibleForClick = true,
                pointerCurrentRaycast = new RaycastResult { gameObject = go }
            };
            InputState.pointer = ev;
            InputState.mousePosition = pos;
            InputState.Queue(KeyCode.Mouse0, true);
            SetHover(go, ev);
            ev.pointerPress = SendUp<IPointerDownHandler>(go, h => h.OnPointerDown(ev)) ?? FindHandler<IPointerClickHandler>(go);
            ev.pointerDrag = FindHandler<IDragHandler>(go);
        }

        /// <summary>The pressed pointer moves over the object, to its position plus offset.</summary>
        public static void PointerDrag(GameObject go, Vector2 offset)
        {
            var ev = InputState.pointer;
            if (ev == null || go == null) return;
            Move(ev, go, offset);
            SetHover(go, ev);
            if (ev.pointerDrag == null || ev.delta == Vector2.zero) return;
            if (!ev.dragging)
            {
                Send<IBeginDragHandler>(ev.pointerDrag, h => h.OnBeginDrag(ev));
                ev.dragging = true;
            }
            // A drag handled elsewhere than the press ends the press: no click follows.
            if (ev.pointerPress != null && ev.pointerPress != ev.pointerDrag)
            {
                Send<IPointerUpHandler>(ev.pointerPress, h => h.OnPointerUp(ev));
                ev.eligibleForClick = false;
                ev.pointerPress = null;
            }
            Send<IDragHandler>(ev.pointerDrag, h => h.OnDrag(ev));
        }

        /// <summary>The pointer is released over the object, at its position plus offset.</summary>
        public static void PointerUp(GameObject go, Vector2 offset)
        {
            var ev = InputState.pointer;
            if (ev == null || go == null) return;
            Move(ev, go, offset);
            InputState.pointer = null;
            InputState.Queue(KeyCode.Mouse0, false);
            if (ev.pointerPress != null) Send<IPointerUpHandler>(ev.pointerPress, h => h.OnPointerUp(ev));
            if (ev.eligibleForClick && ev.pointerPress != null && ev.pointerPress == FindHandler<IPointerClickHandler>(go))
                Send<IPointerClickHandler>(ev.pointerPress, h => h.OnPointerClick(ev));
            if (ev.dragging && ev.pointerDrag != null) Send<IEndDragHandler>(ev.pointerDrag, h => h.OnEndDrag(ev));
            ev.dragging = false;
            ev.pointerPress = null;
            ev.pointerDrag = null;
            // A finger leaves the screen: the pointer exits what it was over.
            SetHover(null, ev);
        }

        /// <summary>Pointer down, up and click on the object.</summary>
        public static void Click(GameObject go)
        {
            PointerDown(go, Vector2.zero);
            PointerUp(go, Vector2.zero);
        }

        static void Move(PointerEventData ev, GameObject go, Vector2 offset)
        {
            Vector2 pos = (Vector2)go.transform.position + offset;
            ev.delta = pos - ev.position;
            ev.position = pos;
            ev.pointerCurrentRaycast = new RaycastResult { gameObject = go };
            InputState.mousePosition = pos;
        }

        // Exit goes to the objects left (up to the common parent), enter to those entered.
        static void SetHover(GameObject go, PointerEventData ev)
        {
            var old = InputState.hovered;
            if (old == go) return;
            var oldChain = Chain(old);
            var newChain = Chain(go);
            InputState.hovered = go;
            foreach (var o in oldChain)
                if (!newChain.Contains(o)) Send<IPointerExitHandler>(o, h => h.OnPointerExit(ev));
            foreach (var n in newChain)
                if (!oldChain.Contains(n)) Send<IPointerEnterHandler>(n, h => h.OnPointerEnter(ev));
        }

        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (var t = go != null ? go.transform : null; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        static List<T> Handlers<T>(GameObject go)
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            return list;
        }

        // The object itself or its nearest parent with an active handler of that kind.
        static GameObject FindHandler<T>(GameObject go)
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static GameObject SendUp<T>(GameObject go, Action<T> call)
        {
            var target = FindHandler<T>(go);
            if (target != null) Send(target, call);
            return target;
        }

        // As Unity's event system, a handler's exception is logged and the others still run.
        static void Send<T>(GameObject go, Action<T> call)
        {
            foreach (var h in Handlers<T>(go))
            {
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
