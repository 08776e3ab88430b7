/*
 * Rebuilds prefab copies under the holder whenever the base tool reports a path change. Each
 * rebuild clears the holder, then steps along the path by spacing and places a copy at each step's
 * point and rotation.
 */
using UnityEngine;

namespace PathCreation.Examples {

    [ExecuteInEditMode]
    public class PathPlacer : PathSceneTool {
        public GameObject prefab;
        public GameObject holder;
        public float spacing = 3;
        const float minSpacing = .1f;

        void Generate () {
            if (pathCreator != null && prefab != null && holder != null) {
                DestroyObjects ();

                VertexPath path = pathCreator.path;

                // The floor keeps the loop finite when spacing is zero or negative, and it writes
                // the clamped value back.
                spacing = Mathf.Max (minSpacing, spacing);
                float dst = 0;

                // Example: with length 10 and spacing 3, copies go at distances 0, 3, 6 and 9, and
                // the end point gets none.
                while (dst < path.length) {
                    Vector3 point = path.GetPointAtDistance (dst);
                    Quaternion rot = path.GetRotationAtDistance (dst);
                    Instantiate (prefab, point, rot, holder.transform);
                    dst += spacing;
                }
            }
        }

        void DestroyObjects () {
            int numChildren = holder.transform.childCount;
            // Counting down means destroying a child never shifts the index of a child still to
            // visit.
            for (int i = numChildren - 1; i >= 0; i--) {
                DestroyImmediate (holder.transform.GetChild (i).gameObject, false);
            }
        }

        protected override void PathUpdated () {
            if (pathCreator != null) {
                Generate ();
            }
        }
    }
}
