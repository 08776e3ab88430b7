/*
 * Checks the PathCreation paths in the Booth and Paths scenes: the Kabel path between Telefon and
 * the handset, a closed path generated through waypoints, copies placed along a path, and
 * followers spawned with their own paths. PathOf reads a PathCreator's current VertexPath, so each
 * call sees the path as it stands after the latest Step.
 */
using System.Linq;
using PathCreation;
using PathCreation.Examples;
using UnityEngine;
using Xunit;
using static Play;

public class PathTests
{
    static VertexPath PathOf(string name) => Find(name).GetComponent<PathCreator>().path;

    [Fact]
    public void CableEndsFollowThePhoneAndTheHandset()
    {
        Load();
        EngineHost.MoveMouse(960, 540);
        EngineHost.Run(11);
        Lift();
        VertexPath path = PathOf("Kabel");
        // After lifting, point 0 of Kabel sits at Telefon and the last point at the handset.
        Near(Find("Telefon").transform.position, path.GetPoint(0));
        Near(Find("Sluchatko").transform.position, path.GetPoint(path.NumPoints - 1));

        EngineHost.MouseDown(Find("Sluchatko"));
        EngineHost.Step();
        EngineHost.MoveMouse(1100, 640);
        EngineHost.Step();
        // The end comes from a fresh PathOf and is compared with the VertexPath taken before the
        // drag, so the check passes only if that earlier path keeps its old points and the drag
        // yields a new path.
        Vector3 end = PathOf("Kabel").GetPoint(path.NumPoints - 1);
        Assert.True((end - path.GetPoint(path.NumPoints - 1)).magnitude > 0.1f, "the cable's end moves with the handset");
        Near(Find("Sluchatko").transform.position, end);
        EngineHost.MouseUp();
    }

    [Fact]
    public void GeneratedPathIsAClosedLoopThroughTheWaypoints()
    {
        Load("Paths");
        // With the waypoints cleared, the generated path has length 5.
        Find("Path").GetComponent<GeneratePathExample>().waypoints = new Transform[0];
        EngineHost.Step();
        Assert.Equal(5, PathOf("Path").length, 3);

        // Reloading restores the waypoints; the path then starts and ends at Waypoint1, closing
        // the loop, and passes within 0.01 of each other waypoint.
        Load("Paths");
        EngineHost.Step();
        VertexPath path = PathOf("Path");
        Near(Find("Waypoint1").transform.position, path.GetPoint(0));
        Near(Find("Waypoint1").transform.position, path.GetPoint(path.NumPoints - 1));
        foreach (string waypoint in new[] { "Waypoint2", "Waypoint3", "Waypoint4" })
        {
            Vector3 p = Find(waypoint).transform.position;
            Assert.Contains(Enumerable.Range(0, path.NumPoints), i => (path.GetPoint(i) - p).magnitude < 0.01f);
        }
    }

    [Fact]
    public void PlacerPutsCopiesAlongThePathAndReplacesThemWhenItChanges()
    {
        Load("Paths");
        Transform markers = Find("Markers").transform;
        // Before the first Step, Markers holds the two children placed in the scene.
        Assert.Equal(2, markers.childCount);

        EngineHost.Step();
        VertexPath path = PathOf("Path");
        // Copies go every 3 units from distance 0, so a path of length 10 gets ceil(10 / 3) = 4
        // copies, at 0, 3, 6 and 9, each facing along the path.
        Assert.Equal((int)System.Math.Ceiling(path.length / 3), markers.childCount);
        for (int i = 0; i < markers.childCount; i++)
        {
            Near(path.GetPointAtDistance(3 * i), markers.GetChild(i).position);
            Near(path.GetRotationAtDistance(3 * i) * Vector3.forward, markers.GetChild(i).rotation * Vector3.forward);
        }
        // Counting Marker(Clone) objects in the whole scene against the child count shows that no
        // copies exist outside Markers.
        Assert.Equal(markers.childCount, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Marker(Clone)"));
    }

    [Fact]
    public void SpawnerGivesEachPointItsPathAndAFollowerThatMoves()
    {
        Load("Paths");
        EngineHost.Step();
        foreach (string point in new[] { "Spawn1", "Spawn2" })
        {
            Transform spawn = Find(point).transform;
            // Each spawn point gets exactly one child carrying a PathCreator, at the point's
            // position.
            Assert.Equal(1, spawn.childCount);
            Assert.NotNull(spawn.GetChild(0).GetComponent<PathCreator>());
            Near(spawn.position, spawn.GetChild(0).position);
        }
        PathFollower[] followers = Object.FindObjectsOfType<PathFollower>();
        Assert.Equal(2, followers.Length);
        Assert.NotSame(followers[0].pathCreator, followers[1].pathCreator);

        EngineHost.Run(1);
        foreach (PathFollower follower in followers)
        {
            VertexPath path = follower.pathCreator.path;
            // After the Step and one second of running, each follower should be speed × 1.02 along
            // its own path, within 0.05, and more than 1.5 away from its start.
            Near(path.GetPointAtDistance(follower.speed * 1.02f), follower.transform.position, 0.05f);
            Assert.True((follower.transform.position - path.GetPoint(0)).magnitude > 1.5f);
        }
    }
}
