// Stand-in for Unity's UIBehaviour, the base of the uGUI components (graphics, buttons, toggles).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>Enabled on an active object.</summary>
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
