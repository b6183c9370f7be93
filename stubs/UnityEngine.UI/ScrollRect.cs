// Stand-in for Unity UI: ScrollRect, a scroll view (normalized position, velocity with inertia).

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds the horizontal scroll position (0 = left end, 1 = right end) and the scroll velocity. Each
    /// frame, as in the engine, the velocity slows down with inertia (decay 0.135 per second, a component
    /// under 1 becomes 0) or stops at once without it. Content is not laid out, so only setting the
    /// position moves it; disabling the scroll view stops it.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        private const float DecelerationRate = 0.135f;

        private bool m_Horizontal = true;
        private bool m_Inertia = true;
        private float m_HorizontalNormalizedPosition;
        private Vector2 m_Velocity;

        public bool horizontal
        {
            get { return m_Horizontal; }
        }

        public bool inertia
        {
            get { return m_Inertia; }
            set { m_Inertia = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_HorizontalNormalizedPosition; }
            set { m_HorizontalNormalizedPosition = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        protected virtual void LateUpdate()
        {
            float deltaTime = Time.unscaledDeltaTime;
            if (m_Inertia)
            {
                m_Velocity = new Vector2(Decelerate(m_Velocity.x, deltaTime), Decelerate(m_Velocity.y, deltaTime));
            }
            else
            {
                m_Velocity = Vector2.zero;
            }
        }

        private static float Decelerate(float speed, float deltaTime)
        {
            speed *= Mathf.Pow(DecelerationRate, deltaTime);
            return Mathf.Abs(speed) < 1f ? 0f : speed;
        }

        protected virtual void OnDisable()
        {
            m_Velocity = Vector2.zero;
        }
    }
}
