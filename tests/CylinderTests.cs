/*
 * Builds tube meshes with CylinderGenerator.CreateMesh from centre points and checks vertex and
 * triangle counts, UVs and ring radius.
 */
using UnityEngine;
using Xunit;

public class CylinderTests
{
    [Fact]
    public void ThreePointsGiveThreeRingsJoinedByTriangles()
    {
        Mesh mesh = null;
        var points = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 2) };
        // Three points with 10 sides give one 10-vertex ring per point, 30 in all, and each of the
        // 2 gaps gets 20 triangles, 40 in all; the first ring lies in z 0 at radius 0.5.
        CylinderGenerator.CreateMesh(ref mesh, points, 10, 0.5f);

        Assert.Equal(30, mesh.vertices.Length);
        Assert.Equal(40, mesh.triangles.Length / 3);
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(0.5f, mesh.vertices[i].magnitude, 4);
            Assert.Equal(0f, mesh.vertices[i].z, 4);
        }
    }

    [Fact]
    public void ExistingMeshIsClearedAndUVsRunFromZeroToOne()
    {
        Mesh mesh = null;
        CylinderGenerator.CreateMesh(ref mesh, new[] { Vector3.zero, Vector3.up, new Vector3(1, 2, 0) }, 8, 1);
        Mesh first = mesh;
        // The same mesh is reused and cleared: 2 points and 8 sides give 16 vertices and 16
        // triangles, no index beyond 15, and UVs from (0, 0) to (1, 1).
        CylinderGenerator.CreateMesh(ref mesh, new[] { Vector3.zero, new Vector3(3, 0, 0) }, 8, 1);

        Assert.Same(first, mesh);
        Assert.Equal(16, mesh.vertices.Length);
        Assert.Equal(16, mesh.triangles.Length / 3);
        Assert.All(mesh.triangles, i => Assert.InRange(i, 0, 15));
        Assert.Equal(new Vector2(0, 0), mesh.uv[0]);
        Assert.Equal(new Vector2(1, 1), mesh.uv[15]);
        Assert.All(mesh.vertices, v => Assert.Equal(1f, v.y * v.y + v.z * v.z, 4));
    }
}
