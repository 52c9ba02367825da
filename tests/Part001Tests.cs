/*
 * Checks the first sample part: loading it writes its file name and about text, and its hello
 * command greets the user, draws a face of circles and an arc, switches to model space and fits a
 * 150 by 150 view around the origin.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadHost;
using Xunit;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests
{
    public class Part001Tests
    {
        [Fact]
        public void LoadingThePartWritesItsFileNameAndAbout()
        {
            Host.NewDrawing();
            // Loading again makes new extension instances and calls Initialize on them, so the
            // load message is written inside Capture.
            string output = Host.Capture(() => Program.Load(typeof(Zalterio.CAD.Samples.Extention).Assembly.Location));

            Assert.Contains("ZalterioCADSamples.dll is loaded", output);
            Assert.Contains("Copyright", output);
        }

        [Fact]
        public void HelloDrawsTheFaceFitsTheViewAndGreets()
        {
            Database db = Host.NewDrawing();
            // TileMode starts off so that finding it true afterwards shows that the command
            // switched it.
            Application.SetSystemVariable("TILEMODE", 0);

            string output = Host.Run("", "hello");

            Assert.Contains("Hello, " + Environment.UserName, output);
            Assert.True(db.TileMode);
            var circles = Host.ModelSpace<Circle>(db);
            Assert.Equal(new[] { "(0,0,0) 75", "(-25,25,0) 10", "(25,25,0) 10" }, circles.Select(c => $"{c.Center} {c.Radius}"));
            Arc arc = Assert.Single(Host.ModelSpace<Arc>(db));
            // The arc runs from 225 to 315 degrees, the lower quarter of a circle of radius 50.
            Assert.Equal((50.0, 5 * Math.PI / 4, 7 * Math.PI / 4), (arc.Radius, arc.StartAngle, arc.EndAngle));
            ViewTableRecord view = Application.DocumentManager.MdiActiveDocument.Editor.GetCurrentView();
            Assert.Equal((150.0, 150.0, new Point2d(0, 0)), (view.Width, view.Height, view.CenterPoint));
        }
    }
}
