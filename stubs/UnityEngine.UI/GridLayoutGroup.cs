// Stand-in for Unity UI: GridLayoutGroup, the cell size and spacing of a grid of children (no layout is done).
namespace UnityEngine.UI
{
    /// <summary>Cell size (100 x 100 by default) and spacing of a grid layout.</summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        private Vector2 m_CellSize = new Vector2(100f, 100f);
        private Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }
}
