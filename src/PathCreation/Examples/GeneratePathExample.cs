/*
 * Builds a Bezier path through the waypoint transforms at start, closed or open per closedLoop,
 * and gives it to this object's PathCreator.
 */
using UnityEngine;

namespace PathCreation.Examples {
    [RequireComponent(typeof(PathCreator))]
    public class GeneratePathExample : MonoBehaviour {

        public Transform[] waypoints;
        public bool closedLoop = true;

        void Start () {
            // With no waypoints, the PathCreator keeps the path it already had.
            if (waypoints.Length > 0) {
                BezierPath bezierPath = new BezierPath (waypoints, closedLoop, PathSpace.xyz);
                GetComponent<PathCreator> ().bezierPath = bezierPath;
            }
        }

    }
}
