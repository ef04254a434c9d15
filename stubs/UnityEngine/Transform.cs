// Stand-in for UnityEngine.Transform: the hierarchy and positions (no rotation or scale maths); Find creates missing children, as a scene holds every child its scripts look up.
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public Vector3 position {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }
        public void Translate(Vector3 v) { localPosition = localPosition + v; }

        /// <summary>
        /// The local position is kept, so the world position moves, unlike Unity, whose SetParent
        /// keeps the world position by default.
        /// </summary>
        public void SetParent(Transform p) {
            if (p == parentTransform) return;
            Engine.Moving(gameObject, () => {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = p;
                if (p != null) p.children.Add(this);
            });
        }

        // The child at that path; a missing one is created, since a scene holds every child its scripts look up.
        public Transform Find(string path) {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part && !c.gameObject.destroyed) { next = c; break; }
                if (next == null) {
                    next = new GameObject(part, gameObject.inScene).transform;
                    next.SetParent(t);
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
    }
}
