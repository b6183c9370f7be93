// Stand-in for Unity UI: Image, a sprite drawn in the UI (sprite, color, enabled).
namespace UnityEngine.UI
{
    /// <summary>A UI image showing a sprite.</summary>
    public class Image : Graphic
    {
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }
}
