// Stand-in for the Unity engine: Transform and RectTransform (hierarchy and positions; no rotation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, scale and place in the hierarchy. World position = parent's world position + local position.</summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) || p.destroyed)
            {
                p = null;
            }
            if (ReferenceEquals(p, parentValue))
            {
                return;
            }
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = p;
            if (p != null)
            {
                p.children.Add(this);
                gameObject.dontDestroyOnLoad = false;
                gameObject.sceneIndex = p.gameObject.sceneIndex;
            }
            // Only position is kept here; Unity also recomputes the local rotation and scale so
            // they stay the same in world space.
            if (worldPositionStays)
            {
                position = world;
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive)
            {
                Runner.HierarchyActiveChanged(gameObject, nowActive);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            // Unlike Unity, the world position is only the sum of local positions up the parent
            // chain; Unity also applies each parent's rotation and scale, so under a scaled parent
            // the two give different results.
            get { return parentValue == null ? m_LocalPosition : parentValue.position + m_LocalPosition; }
            set { m_LocalPosition = parentValue == null ? value : value - parentValue.position; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }
    }

    /// <summary>Transform of UI objects: anchored position and size. Every GameObject here has one.</summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        /// <summary>Same as localPosition (x, y) — anchors are not laid out.</summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>Local rectangle centred on the position (pivot in the middle); width/height come from sizeDelta.</summary>
        public Rect rect
        {
            get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); }
        }
    }
}
