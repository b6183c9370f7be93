// Stand-in for Unity UI: InputField, an editable text box.

namespace UnityEngine.UI
{
    /// <summary>null text is stored as "".</summary>
    public class InputField : Selectable
    {
        private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}
