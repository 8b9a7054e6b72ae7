/*
 * Turns a 2D outline into a flat triangle index list by building a Poly2Tri polygon, running its
 * Delaunay sweep, and mapping each triangle corner back to its slot in the input array. Each
 * corner is looked up with a linear search, so the cost grows with triangles times vertices.
 */
using Poly2Tri.Triangulation.Delaunay.Sweep;
using Poly2Tri.Triangulation.Polygon;
using UnityEngine;

public class FarseerTriangulator : ScriptableObject, IRageTriangulator
{
  public int[] Triangulate(Vector2[] verts)
  {
    var P2TPolygon = new PolygonPoint[verts.Length];

    for (int i = 0; i < verts.Length; ++i)
    {
      P2TPolygon[i] = new PolygonPoint(verts[i].x, verts[i].y);
    }

    var Polygon = new Poly2Tri.Triangulation.Polygon.Polygon(P2TPolygon);

    var Context = new DTSweepContext();
    Context.PrepareTriangulation(Polygon);
    DTSweep.Triangulate(Context);

    // Three indices are written per triangle, in the order Poly2Tri lists its corners.
    var indices = new int[Polygon.Triangles.Count*3];
    var index = 0;
    foreach (var T in Polygon.Triangles)
    {
      indices[index++] = FindIndex(P2TPolygon, T.Points._0);
      indices[index++] = FindIndex(P2TPolygon, T.Points._1);
      indices[index++] = FindIndex(P2TPolygon, T.Points._2);
    }
    return indices;
  }

  /// <summary>
  /// Matches by reference first, then by exactly equal X and Y, and returns -1 when no point
  /// matches.
  /// </summary>
  private int FindIndex(PolygonPoint[] points, Poly2Tri.Triangulation.TriangulationPoint toFind)
  {
    for (int i = 0; i < points.Length; ++i)
    {
      PolygonPoint p = points[i];
      if (p == toFind)
      {
        return i;
      }

      if (p.X != toFind.X)
      {
        continue;
      }

      if (p.Y != toFind.Y)
      {
        continue;
      }

      return i;
    }
    return -1;
  }
}
