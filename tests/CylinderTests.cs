using UnityEngine;
using Xunit;

public class CylinderTests
{
    [Fact]
    public void ThreePointsGiveThreeRingsJoinedByTriangles()
    {
        Mesh mesh = null;
        var points = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 2) };
        CylinderGenerator.CreateMesh(ref mesh, points, 10, 0.5f);

        Assert.Equal(30, mesh.vertices.Length);
        Assert.Equal(40, mesh.triangles.Length / 3);
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(0.5f, mesh.vertices[i].magnitude, 4);
            Assert.Equal(0f, mesh.vertices[i].z, 4);
        }
    }
}
