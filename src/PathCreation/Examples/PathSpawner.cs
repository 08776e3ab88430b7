/*
 * At start, puts one copy of the path prefab at each spawn point, parents it there, and creates a
 * follower bound to that copy.
 */
using UnityEngine;

namespace PathCreation.Examples
{
    public class PathSpawner : MonoBehaviour
    {
        public PathCreator pathPrefab;
        public PathFollower followerPrefab;
        public Transform[] spawnPoints;

        private void Start()
        {
            foreach (Transform t in spawnPoints)
            {
                PathCreator path = Instantiate(pathPrefab, t.position, t.rotation);
                Instantiate(followerPrefab).pathCreator = path;
                path.transform.parent = t;
            }
        }
    }
}
