// Stand-in for uGUI's Selectable, Button and Toggle: interactable, the click and value-changed
// events, and an internal Press for the host, as a tap on the control would do.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        bool interactableValue = true;

        public bool interactable { get { return interactableValue; } set { interactableValue = value; } }

        public virtual bool IsInteractable() { return interactableValue; }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent onClickValue = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return onClickValue; } set { onClickValue = value; } }

        /// <summary>A tap: onClick runs if the button is active, enabled and interactable; false if it is not.</summary>
        internal bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            onClickValue.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        bool isOnValue = true;

        /// <summary>Setting a different value calls onValueChanged with it.</summary>
        public bool isOn
        {
            get { return isOnValue; }
            set
            {
                if (value == isOnValue) return;
                isOnValue = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>A tap: flips isOn if the toggle is active, enabled and interactable; false if it is not.</summary>
        internal bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            isOn = !isOn;
            return true;
        }
    }
}
