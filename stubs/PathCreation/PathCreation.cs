// Working replacement for Path Creator (PathCreation, PathCreation.Examples): a cubic Bezier path through
// anchors, sampled to a vertex path in world space. Own code, written from the scripts' calls.
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    public enum PathSpace { xyz }

    /// <summary>Points in the creator's space, ordered anchor, control, control, anchor, ...; control points
    /// follow the neighbouring anchors (Catmull-Rom tangents).</summary>
    [System.Serializable]
    public class BezierPath
    {
        [SerializeField] List<Vector3> points = new List<Vector3>();
        [SerializeField] bool closed;
        [System.NonSerialized] internal PathCreator creator;

        public BezierPath(Transform[] anchors, bool isClosed, PathSpace space)
        {
            closed = isClosed;
            for (int i = 0; i < anchors.Length; i++)
            {
                points.Add(anchors[i].position);
                if (i < anchors.Length - 1 || closed)
                {
                    points.Add(anchors[i].position);
                    points.Add(anchors[i].position);
                }
            }
            SetControlPoints();
        }

        public int NumPoints => points.Count;
        int NumAnchors => closed ? points.Count / 3 : (points.Count + 2) / 3;
        internal int NumSegments => closed ? NumAnchors : NumAnchors - 1;

        /// <summary>Moving an anchor sets its control points again; the creator is told.</summary>
        public void SetPoint(int i, Vector3 point)
        {
            points[i] = point;
            if (i % 3 == 0) SetControlPoints();
            if (creator != null) creator.OnPathChanged();
        }

        void SetControlPoints()
        {
            int n = NumAnchors;
            for (int i = 0; i < n; i++)
            {
                bool hasPrevious = i > 0 || closed, hasNext = i < n - 1 || closed;
                Vector3 previous = hasPrevious ? points[(i - 1 + n) % n * 3] : points[i * 3];
                Vector3 next = hasNext ? points[(i + 1) % n * 3] : points[i * 3];
                Vector3 offset = (next - previous) / (hasPrevious && hasNext ? 6 : 3);
                if (hasNext) points[i * 3 + 1] = points[i * 3] + offset;
                if (hasPrevious) points[(i * 3 - 1 + points.Count) % points.Count] = points[i * 3] - offset;
            }
        }

        internal Vector3 Evaluate(int segment, float t)
        {
            Vector3 a = points[segment * 3], b = points[segment * 3 + 1], c = points[segment * 3 + 2];
            Vector3 d = points[(segment * 3 + 3) % points.Count];
            float u = 1 - t;
            return a * (u * u * u) + b * (3 * u * u * t) + c * (3 * u * t * t) + d * (t * t * t);
        }
    }

    /// <summary>The path as vertices in world space, with distances along it.</summary>
    public class VertexPath
    {
        /// <summary>
        /// A fixed 20 vertices per segment here; Path Creator spaces its vertices by angle error
        /// and minimum distance.
        /// </summary>
        const int StepsPerSegment = 20;
        readonly List<Vector3> vertices = new List<Vector3>();
        readonly List<float> distances = new List<float>();

        internal VertexPath(BezierPath bezier, Transform space)
        {
            for (int s = 0; s < bezier.NumSegments; s++)
                for (int k = s == 0 ? 0 : 1; k <= StepsPerSegment; k++)
                {
                    Vector3 vertex = space.TransformPoint(bezier.Evaluate(s, k / (float)StepsPerSegment));
                    distances.Add(vertices.Count == 0 ? 0 : distances[distances.Count - 1] + (vertex - vertices[vertices.Count - 1]).magnitude);
                    vertices.Add(vertex);
                }
        }

        public float length => distances[distances.Count - 1];
        public int NumPoints => vertices.Count;
        public Vector3 GetPoint(int index) => vertices[index];

        /// <summary>Distances past the end loop back to the start.</summary>
        public Vector3 GetPointAtDistance(float distance)
        {
            int i = Find(distance, out float t);
            return vertices[i] + (vertices[i + 1] - vertices[i]) * t;
        }

        public Quaternion GetRotationAtDistance(float distance)
        {
            int i = Find(distance, out _);
            return Quaternion.LookRotation(vertices[i + 1] - vertices[i]);
        }

        int Find(float distance, out float t)
        {
            distance = (distance % length + length) % length;
            int i = 0;
            while (i < vertices.Count - 2 && distances[i + 1] < distance) i++;
            float segment = distances[i + 1] - distances[i];
            t = segment > 0 ? (distance - distances[i]) / segment : 0;
            return i;
        }
    }

    public class PathCreator : MonoBehaviour
    {
        public event System.Action pathUpdated;
        [SerializeField] BezierPath bezier;

        /// <summary>Setting it, or changing its points, raises pathUpdated.</summary>
        public BezierPath bezierPath
        {
            get
            {
                bezier.creator = this;
                return bezier;
            }
            set
            {
                bezier = value;
                bezier.creator = this;
                OnPathChanged();
            }
        }

        /// <summary>
        /// Each read builds a new vertex path in this stub; Path Creator keeps one and rebuilds it
        /// only when the path changes.
        /// </summary>
        public VertexPath path => new VertexPath(bezierPath, transform);

        internal void OnPathChanged() => pathUpdated?.Invoke();
    }
}

namespace PathCreation.Examples
{
    /// <summary>PathUpdated runs when enabled and whenever the path is updated.</summary>
    public abstract class PathSceneTool : MonoBehaviour
    {
        public PathCreator pathCreator;

        protected abstract void PathUpdated();

        void OnEnable()
        {
            if (pathCreator == null) return;
            pathCreator.pathUpdated += PathUpdated;
            PathUpdated();
        }

        void OnDisable()
        {
            if (pathCreator != null) pathCreator.pathUpdated -= PathUpdated;
        }
    }

    public class PathFollower : MonoBehaviour
    {
        public PathCreator pathCreator;
        public float speed = 5;
        float distanceTravelled;

        void Update()
        {
            if (pathCreator == null) return;
            distanceTravelled += speed * Time.deltaTime;
            VertexPath path = pathCreator.path;
            transform.position = path.GetPointAtDistance(distanceTravelled);
            transform.rotation = path.GetRotationAtDistance(distanceTravelled);
        }
    }
}
