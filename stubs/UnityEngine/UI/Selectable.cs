// Stand-in for the Unity engine: Selectable, Button, Toggle and ToggleGroup.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        // As the editor does when the component is added, the graphic on the same object is the default.
        public Graphic targetGraphic
        {
            get { if (ReferenceEquals(m_TargetGraphic, null)) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; }
            set => m_TargetGraphic = value;
        }
        public Image image => targetGraphic as Image;

        public bool IsInteractable() => m_Interactable;

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        // Not serialized: a copy starts with no listeners.
        ButtonClickedEvent m_OnClick;
        public ButtonClickedEvent onClick => m_OnClick ??= new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        // The checkmark; kept for the prefabs (nothing is drawn, so its look never changes).
        public Graphic graphic;
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        ToggleEvent m_OnValueChanged;

        public ToggleEvent onValueChanged => m_OnValueChanged ??= new ToggleEvent();
        public bool isOn { get => m_IsOn; set => Set(value); }
        public ToggleGroup group { get => m_Group; set => SetGroup(value, true); }

        protected override void OnEnable() => SetGroup(m_Group, false);
        protected override void OnDisable() { if (m_Group != null) m_Group.toggles.Remove(this); }

        void SetGroup(ToggleGroup newGroup, bool keep)
        {
            if (m_Group != null) m_Group.toggles.Remove(this);
            if (keep) m_Group = newGroup;
            if (newGroup == null || !IsActive()) return;
            newGroup.toggles.Add(this);
            if (m_IsOn) newGroup.NotifyToggleOn(this);
        }

        // Setting the value fires onValueChanged only when it changes; inside a group that cannot be
        // switched off, the last toggle on stays on (and reports true).
        void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive()
                && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.m_AllowSwitchOff)))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] internal bool m_AllowSwitchOff;
        List<Toggle> m_Toggles;

        internal List<Toggle> toggles => m_Toggles ??= new List<Toggle>();

        // With no toggle on and switching off not allowed, the first one is turned on.
        protected virtual void Start()
        {
            if (!m_AllowSwitchOff && toggles.Count > 0 && !AnyTogglesOn()) toggles[0].isOn = true;
        }

        public bool AnyTogglesOn() => toggles.Exists(t => t.isOn);

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }
    }
}
