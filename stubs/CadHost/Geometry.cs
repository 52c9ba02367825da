// Stand-in for the CAD host's Autodesk.AutoCAD.Geometry API: no registry serves it. Only what the parts call.
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>
    /// Keeps only coordinates and their text form, unlike AutoCAD's geometry types, which also
    /// offer arithmetic and transforms.
    /// </summary>
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }

        public double X { get; }
        public double Y { get; }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1})", X, Y);
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
    }
}
