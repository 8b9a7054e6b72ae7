// Stand-in for Poly2Tri (C# port) as FarseerTriangulator calls it: triangulates one simple polygon by ear clipping (n-2 triangles).
using System.Collections.Generic;

namespace Poly2Tri.Triangulation
{
    public class TriangulationPoint
    {
        public double X, Y;
        public TriangulationPoint(double x, double y) { X = x; Y = y; }
    }
}

namespace Poly2Tri.Triangulation.Delaunay
{
    public struct FixedArray3<T>
    {
        public T _0, _1, _2;
    }

    public class DelaunayTriangle
    {
        public FixedArray3<TriangulationPoint> Points;
        public DelaunayTriangle(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c) { Points._0 = a; Points._1 = b; Points._2 = c; }
    }
}

namespace Poly2Tri.Triangulation.Polygon
{
    public class PolygonPoint : TriangulationPoint
    {
        public PolygonPoint(double x, double y) : base(x, y) { }
    }

    public class Polygon
    {
        public readonly List<PolygonPoint> Points;
        public readonly List<Poly2Tri.Triangulation.Delaunay.DelaunayTriangle> Triangles = new List<Poly2Tri.Triangulation.Delaunay.DelaunayTriangle>();
        public Polygon(IList<PolygonPoint> points) { Points = new List<PolygonPoint>(points); }
    }
}

namespace Poly2Tri.Triangulation.Delaunay.Sweep
{
    using Poly2Tri.Triangulation.Delaunay;
    using PolygonT = Poly2Tri.Triangulation.Polygon.Polygon;

    public class DTSweepContext
    {
        internal PolygonT Polygon;
        public void PrepareTriangulation(PolygonT polygon) { Polygon = polygon; polygon.Triangles.Clear(); }
    }

    public static class DTSweep
    {
        /// <summary>
        /// Ear clipping replaces Poly2Tri's constrained Delaunay sweep, so the triangles cover the
        /// same simple polygon but need not be the Delaunay ones Poly2Tri would give.
        /// </summary>
        public static void Triangulate(DTSweepContext tcx)
        {
            var pts = tcx.Polygon.Points;
            var tris = tcx.Polygon.Triangles;
            var idx = new List<int>();
            for (int i = 0; i < pts.Count; i++) idx.Add(i);
            double area = 0;
            for (int i = 0; i < pts.Count; i++) { var a = pts[i]; var b = pts[(i + 1) % pts.Count]; area += a.X * b.Y - b.X * a.Y; }
            if (area < 0) idx.Reverse();   // work counter-clockwise
            bool strict = true;
            while (idx.Count > 3)
            {
                bool clipped = false;
                for (int i = 0; i < idx.Count && !clipped; i++)
                {
                    int ip = idx[(i + idx.Count - 1) % idx.Count], ic = idx[i], ine = idx[(i + 1) % idx.Count];
                    var p = pts[ip]; var c = pts[ic]; var n = pts[ine];
                    double cross = Cross(p, c, n);
                    if (strict ? cross <= 0 : cross < 0) continue;   // reflex (or flat, first pass) corner
                    bool inside = false;
                    foreach (int j in idx)
                        if (j != ip && j != ic && j != ine && In(pts[j], p, c, n)) { inside = true; break; }
                    if (inside) continue;
                    tris.Add(new DelaunayTriangle(p, c, n));
                    idx.RemoveAt(i);
                    clipped = true;
                }
                if (!clipped)
                {
                    if (!strict) { tris.Add(new DelaunayTriangle(pts[idx[0]], pts[idx[1]], pts[idx[2]])); idx.RemoveAt(1); }   // not simple: force progress
                    strict = false;
                }
                else strict = true;
            }
            if (idx.Count == 3) tris.Add(new DelaunayTriangle(pts[idx[0]], pts[idx[1]], pts[idx[2]]));
        }

        static double Cross(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c) => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);

        static bool In(TriangulationPoint q, TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
            => Cross(a, b, q) >= 0 && Cross(b, c, q) >= 0 && Cross(c, a, q) >= 0;
    }
}
