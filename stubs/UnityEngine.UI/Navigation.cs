// Stand-in for Unity UI: Navigation, how keys or a remote move the selection between Selectables.
namespace UnityEngine.UI
{
    /// <summary>Navigation mode of a Selectable and, for Explicit, its neighbours.</summary>
    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Automatic = 3,
            Explicit = 4
        }

        private Mode m_Mode;
        private Selectable m_SelectOnUp;
        private Selectable m_SelectOnLeft;
        private Selectable m_SelectOnRight;

        public Mode mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }

        public Selectable selectOnUp
        {
            get { return m_SelectOnUp; }
            set { m_SelectOnUp = value; }
        }

        public Selectable selectOnLeft
        {
            get { return m_SelectOnLeft; }
            set { m_SelectOnLeft = value; }
        }

        public Selectable selectOnRight
        {
            get { return m_SelectOnRight; }
            set { m_SelectOnRight = value; }
        }
    }
}
