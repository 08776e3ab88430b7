using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static class <c>CylinderGenerator</c> Skript na generovanie valcoveho mesh po naslede bodov
/// (tvoria lomenu cary)
/// </summary>
public static class CylinderGenerator
{
    /// <summary>
    /// Frame for one path point: tangent along the path, and normal as one axis of the
    /// cross-section ring.
    /// </summary>
    public struct PathVertex
    {
        public Vector3 tangent;
        public Vector3 normal;
    }
    /// <summary>
    /// <c>CreateMesh</c> vytvor mesh na 'kry' cary
    /// </summary>
    /// <param name="mesh"> mesh pre valec </param>
    /// <param name="points"> zadane body lomenej cary </param>
    /// <param name="resolutionU"> pocet vrcholov v ramci cross-sekc kruhu v bode lomenej cary </param>
    ///  <param name="thickness"> priemer kruhu cross-sekcie </param>
    public static void CreateMesh(ref Mesh mesh, Vector3[] points, int resolutionU = 10, float thickness = 2.0f)
    {
        // Needs at least two points, since CalcNormals reads the next point from the first. Ring i
        // uses vertices resolutionU*i onward. With 3 points and resolutionU 10 that gives 30
        // vertices and 40 triangles.
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        var texCoord = new List<Vector2>(); 

        var lengthX = points.Length;
        var pathVertices = CalcNormals(points);

        for (var indX = 0; indX < lengthX; indX++)
        {
            // u goes from 0 to 1 by point index, not by distance along the path.
            var u = indX / (lengthX - 1.0f);

            var centerPoint = points[indX];
            var pathVertex = pathVertices[indX];

            var tangent = pathVertex.tangent;

            //Dalsie body pre vypocet kruhovej cross-sekcie (normala dana bod vektor)
            var normal = pathVertex.normal;
            // normal is perpendicular to tangent, so normal and binormal span the plane across the
            // path where the ring lies.
            var binormal = Vector3.Cross(normal, tangent).normalized;

            for (var indY = 0; indY < resolutionU; ++indY)
            {

                
                // Steps by 2π / resolutionU. No vertex repeats the first one; the ring closes
                // through the modulo below.
                var v = ((float)indY / resolutionU) * 2 * Mathf.PI;

                // The offset length is thickness, so the tube's diameter is twice thickness.
                var sinV = Mathf.Sin(v) * thickness;
                var cosV = Mathf.Cos(v) * thickness;

                var radiusPoint = normal * sinV + binormal * cosV;

                var vertex = radiusPoint + centerPoint;

                vertices.Add(vertex);

                //zabezpeceie normalnej sirky textury
                float x = ((float)indY) / (resolutionU - 1);
                // x reaches 1 on the last vertex of a ring. With resolutionU 10 it steps by 1/9.
                texCoord.Add(new Vector2(x, u));

                // vypocet vrcholov v ramci cylindra
                if (indX < lengthX - 1)
                {
                    // Two triangles join this ring to the next. The modulo wraps the last ring
                    // vertex to the first. With resolutionU 10, indX 0 and indY 9 this gives 9, 0,
                    // 19 and 0, 10, 19.
                    var offset = resolutionU * indX;

                    var poligonIndex = indY + offset;

                    triangles.Add(poligonIndex);
                    triangles.Add(offset + (indY + 1) % resolutionU);
                    triangles.Add((poligonIndex + resolutionU));

                    triangles.Add(offset + (indY + 1) % resolutionU);
                    triangles.Add(offset + (indY + 1) % resolutionU + resolutionU);
                    triangles.Add((poligonIndex + resolutionU));
                }
            }
        }

        // ref lets a null mesh be replaced by a new one. An existing mesh is cleared so old
        // indices never point past the new vertex list.
        if (mesh == null)
        {
            mesh = new Mesh();
        }
        else
        {
            mesh.Clear();
        }

        mesh.SetVertices(vertices);
        mesh.SetTriangles(triangles, 0);
        mesh.SetUVs(0, texCoord);

        // Shading normals come from the triangles, not from the PathVertex normals.
        mesh.RecalculateNormals();
    }

    /// CORNER !!! 
    /// /// <summary> calculate tgx and force normal perpendicular on corner plane - to correctly shape corners </summary>
    static PathVertex[] CalcNormals(Vector3[] localPoints)
    {
        // Carries a reference normal point to point with two reflections, so the ring frame turns
        // with the path without twisting at corners.
        var length = localPoints.Length;
        var pathVertices = new PathVertex[length];

        var lastNormal = Vector3.up;

        for (var index = 0; index < length; index++)

        {
            Vector3 tgx;

            if (index == 0)   // vypocitaj tangentu v danom bode
            {
                tgx = (localPoints[index + 1] - localPoints[index]).normalized;
            }

            else if (index == length - 1)
            {
                tgx = (localPoints[index] - localPoints[index - 1]).normalized;
            }

            else
            {
                // An interior tangent bisects the incoming and outgoing directions. A full
                // reversal makes it zero.
                tgx = ((localPoints[index + 1] - localPoints[index]).normalized +
                       (localPoints[index] - localPoints[index - 1]).normalized).normalized;

            }

            Vector3 normal;                      //vypocet normaly v danom bode

            if (index == 0)
            {
                // The start reference is up, or -forward when the tangent is within 60° of up, so
                // the cross product below never nears zero length.
                lastNormal = Vector3.Dot(tgx, Vector3.up) > 0.5f ? -Vector3.forward : Vector3.up;
                normal = Vector3.Cross(lastNormal, tgx).normalized;
            }

            else
            {
                // Two equal consecutive points make c1 zero and give non-finite values.
                var v1 = localPoints[index] - localPoints[index - 1];
                var c1 = v1.sqrMagnitude;

                // Mirrors the previous normal and tangent across the plane perpendicular to
                // segment v1.
                var rLastNormal = lastNormal - v1 * 2 / c1 * Vector3.Dot(v1, lastNormal);
                var rLastTgx = pathVertices[index - 1].tangent - v1 * 2 / c1 * Vector3.Dot(v1, pathVertices[index - 1].tangent);

                var v2 = tgx - rLastTgx;
                var c2 = Vector3.Dot(v2, v2);

                // The second mirror maps the mirrored tangent onto tgx, carrying the normal with
                // it.
                var normalLast2 = rLastNormal - v2 * 2 / c2 * Vector3.Dot(v2, rLastNormal);

                normal = Vector3.Cross(normalLast2, tgx).normalized;

                // Keeps the carried reference, not the output normal, for the next point.
                lastNormal = normalLast2;
            }

            pathVertices[index] = new PathVertex()
            {
                tangent = tgx,
                normal = normal
            };
        }

        return pathVertices;
    }
}
