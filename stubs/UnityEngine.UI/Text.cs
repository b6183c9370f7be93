// Stand-in for Unity UI: Text, a label (text, color, font).
namespace UnityEngine.UI
{
    /// <summary>A UI label.</summary>
    public class Text : Graphic
    {
        private string m_Text = string.Empty;
        private Font m_Font;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }
    }
}
