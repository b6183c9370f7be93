// Stand-in for Unity UI: Selectable, the base of the UI controls (interactable, colors, navigation).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A control the player can press or select. It is interactable only while its own flag is set and
    /// no enabled CanvasGroup on it or its parents has interactable off. A pointer press on it selects it
    /// in the current EventSystem (unless its navigation mode is None).
    /// </summary>
    public class Selectable : MonoBehaviour, IPointerDownHandler
    {
        private bool m_Interactable = true;
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }
    }
}
