// Stand-in for Unity UI (UnityEngine.UI): Selectable with its navigation, Button, Toggle and
// Slider. Written from the project's callers and Unity's documentation: selection goes through
// EventSystem.current (which sends OnDeselect/OnSelect), OnMove follows explicit links or finds the
// nearest selectable in that direction, submit presses a button or flips a toggle, a slider
// clamps its value and reports changes. No visual transitions: nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>How a selectable finds its neighbours: automatically by position, or by explicit links.</summary>
    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        static readonly List<Selectable> s_Selectables = new List<Selectable>();

        // The navigation is kept field by field so that Instantiate points explicit links at the copies.
        [SerializeField] protected Navigation.Mode m_NavigationMode = Navigation.Mode.Automatic;
        [SerializeField] Selectable m_SelectOnUp;
        [SerializeField] Selectable m_SelectOnDown;
        [SerializeField] Selectable m_SelectOnLeft;
        [SerializeField] Selectable m_SelectOnRight;
        [SerializeField] bool m_Interactable = true;

        [NonSerialized] bool m_HasSelection;
        [NonSerialized] bool m_PointerInside;

        static Selectable() { Engine.OnReset += () => s_Selectables.Clear(); }

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        protected bool hasSelection => m_HasSelection;
        protected bool isPointerInside => m_PointerInside;

        /// <summary>Interactable, and no parent CanvasGroup forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    if (!group.interactable) return false;
                    if (group.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
        }

        /// <summary>
        /// Unity's Selectable also clears hasSelection when it is disabled, but this stub clears
        /// only the pointer flag, so a selectable that was selected still reports hasSelection
        /// after OnDisable.
        /// </summary>
        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            m_PointerInside = false;
            base.OnDisable();
        }

        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system == null || system.alreadySelecting) return;
            system.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { m_HasSelection = true; }
        public virtual void OnDeselect(BaseEventData eventData) { m_HasSelection = false; }

        public virtual void OnPointerEnter(PointerEventData eventData) { m_PointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { m_PointerInside = false; }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
            }
        }

        void Navigate(AxisEventData eventData, Selectable target)
        {
            if (target == null || !target.IsActive()) return;
            if (eventData != null) eventData.selectedObject = target.gameObject;
            else target.Select();
        }

        public virtual Selectable FindSelectableOnUp() => FindNeighbour(m_SelectOnUp, Navigation.Mode.Vertical, Vector3.up);
        public virtual Selectable FindSelectableOnDown() => FindNeighbour(m_SelectOnDown, Navigation.Mode.Vertical, Vector3.down);
        public virtual Selectable FindSelectableOnLeft() => FindNeighbour(m_SelectOnLeft, Navigation.Mode.Horizontal, Vector3.left);
        public virtual Selectable FindSelectableOnRight() => FindNeighbour(m_SelectOnRight, Navigation.Mode.Horizontal, Vector3.right);

        Selectable FindNeighbour(Selectable explicitLink, Navigation.Mode axis, Vector3 localDir)
        {
            if (m_NavigationMode == Navigation.Mode.Explicit) return explicitLink;
            if ((m_NavigationMode & axis) != 0) return FindSelectable(transform.rotation * localDir);
            return null;
        }

        /// <summary>The nearest active, interactable, navigable selectable whose position lies in the direction (world space).</summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // Distances here run between transform positions, whereas Unity measures from the
            // point on this rect's edge in the direction of travel to the centre of each
            // candidate's rect, so near ties can resolve differently.
            Vector3 from = transform.position;
            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable sel in s_Selectables)
            {
                if (sel == this || sel == null || !sel.isActiveAndEnabled) continue;
                if (!sel.IsInteractable() || sel.m_NavigationMode == Navigation.Mode.None) continue;
                Vector3 offset = sel.transform.position - from;
                float along = Vector3.Dot(dir, offset);
                if (along <= 0f) continue;
                // Nearer and better aligned scores higher: cos(angle) / distance.
                float score = along / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = sel;
                }
            }
            return best;
        }
    }

    /// <summary>
    /// Only submit presses this button: Unity's Button also handles pointer clicks, which this stub
    /// does not implement.
    /// </summary>
    public class Button : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    /// <summary>
    /// Unity's Toggle also flips on a pointer click and can belong to a ToggleGroup that switches
    /// its other toggles off; this stub has neither, so only submit or the isOn setter changes it.
    /// </summary>
    public class Toggle : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void Flip()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnSubmit(BaseEventData eventData) { Flip(); }
    }

    /// <summary>
    /// There is no pointer dragging and no direction setting here, so the value changes only
    /// through value, Set or move events. Unity's Slider can also be dragged and can run in any of
    /// four directions.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public virtual float value
        {
            get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set => Set(value, true);
        }

        float stepSize => m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;

        float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            return m_WholeNumbers ? Mathf.Round(v) : v;
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (sendCallback) m_OnValueChanged.Invoke(newValue);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Value = ClampValue(m_Value);
        }

        // A slider runs left to right: left and right change its value unless an explicit link leads away.
        public override Selectable FindSelectableOnLeft() =>
            m_NavigationMode == Navigation.Mode.Automatic ? null : base.FindSelectableOnLeft();

        public override Selectable FindSelectableOnRight() =>
            m_NavigationMode == Navigation.Mode.Automatic ? null : base.FindSelectableOnRight();

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    if (FindSelectableOnLeft() == null) Set(value - stepSize, true);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Right:
                    if (FindSelectableOnRight() == null) Set(value + stepSize, true);
                    else base.OnMove(eventData);
                    break;
                default:
                    base.OnMove(eventData);
                    break;
            }
        }
    }
}
