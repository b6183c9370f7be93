// Stand-in for Unity UI: Graphic, the base of every drawn UI element (Text, Image, TextMesh Pro text).
namespace UnityEngine.UI
{
    /// <summary>A drawn UI element with a tint color (white by default). Nothing is drawn here.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
