// Stand-in for TextMesh Pro: TMP_Text, the base of TextMesh Pro text components (text, color).
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A TextMesh Pro text; color comes from Graphic.</summary>
    public abstract class TMP_Text : Graphic
    {
        private string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }
}
