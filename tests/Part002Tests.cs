/*
 * Checks the two polyline commands: PLSYN draws three fixed vertices, PLASYNC asks for the third,
 * and a typed non-point cancels the command and draws nothing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace Tests
{
    public class Part002Tests
    {
        [Fact]
        public void PlsynDrawsThePolylineAndSaysSo()
        {
            Database db = Host.NewDrawing();

            string output = Host.Run("", "PLSYN");

            Assert.Contains("Полилиния построена.", output);
            Polyline polyline = Assert.Single(Host.ModelSpace<Polyline>(db));
            Assert.Equal(new[] { new Point3d(57, 14.2, 0), new Point3d(89, 73, 0), new Point3d(125, 8.4, 0) }, polyline.Vertices);
        }

        [Fact]
        public void PlasyncEndsThePolylineAtTheTypedPoint()
        {
            Database db = Host.NewDrawing();

            // The point prompt reads this line as the third vertex; with only two numbers given, z
            // stays 0.
            string output = Host.Run("100,50\n", "PLASYNC");

            Assert.Contains("Полилиния построена с запросом 3-й точки.", output);
            Polyline polyline = Assert.Single(Host.ModelSpace<Polyline>(db));
            Assert.Equal(new[] { new Point3d(57, 14.2, 0), new Point3d(89, 73, 0), new Point3d(100, 50, 0) }, polyline.Vertices);
        }

        [Fact]
        public void PlasyncWithATypedNonPointIsCancelledAndDrawsNothing()
        {
            Database db = Host.NewDrawing();

            // "xyz" is not two or three numbers, so ParsePoint throws OperationCanceledException
            // before the empty input that would append the polyline.
            string output = Host.Run("xyz\n", "PLASYNC");

            Assert.Contains("Выполнение команды PLINE прервано (", output);
            Assert.Empty(Host.ModelSpace<Polyline>(db));
        }
    }
}
