/*
 * Defines an AutoCAD command that draws a simple face (a large circle, two small eye circles and
 * an arc below the centre) into model space, then zooms the view to the large circle. All drawing
 * and the view change happen in one transaction under a document lock, and the greeting is written
 * only after the commit. Any exception is written to the command line, and the resource set is
 * released in every case.
 */
using System;
using System.Resources;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Zalterio.CAD.Samples
{
    public sealed class Commands
    {
        /// <summary>
        /// Command group title.
        /// </summary>
        const string cmdGr = "Zalterio";

        /// <summary>
        /// Command to draw things and initialize view
        /// </summary>
        [CommandMethod(cmdGr, "hello", "hello_ID", CommandFlags.Modal)]
        public void Hello()
        {
            var rm = new ResourceManager(typeof(Commands));
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

            try
            {
                using (var locker = doc.LockDocument())
                {
                    using (var scope = db.TransactionManager.StartTransaction())
                    {
                        // Model space is opened for write because entities are appended to it.
                        BlockTableRecord model_space = scope.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite) as BlockTableRecord;
                        var core = new Circle(new Point3d(0, 0, 0), new Vector3d(0, 0, 1), 75);
                        core.SetDatabaseDefaults();
                        model_space.AppendEntity(core);
                        // Each entity must be both appended to the block and registered with the
                        // transaction, so it is committed or discarded together with it.
                        scope.AddNewlyCreatedDBObject(core, true);

                        var leftEye = new Circle(new Point3d(-25, 25, 0), new Vector3d(0, 0, 1), 10);
                        leftEye.SetDatabaseDefaults();
                        model_space.AppendEntity(leftEye);
                        scope.AddNewlyCreatedDBObject(leftEye, true);

                        var rightEye = new Circle(new Point3d(25, 25, 0), new Vector3d(0, 0, 1), 10);
                        rightEye.SetDatabaseDefaults();
                        model_space.AppendEntity(rightEye);
                        scope.AddNewlyCreatedDBObject(rightEye, true);

                        // Angles 5π/4 to 7π/4 run counterclockwise from 225° to 315°, so the
                        // radius-50 arc lies below the centre.
                        var arc = new Arc(new Point3d(0, 0, 0), new Vector3d(0, 0, 1), 50, 5 * Math.PI / 4, 7 * Math.PI / 4);
                        arc.SetDatabaseDefaults();
                        model_space.AppendEntity(arc);
                        scope.AddNewlyCreatedDBObject(arc, true);

                        bool tilemode = db.TileMode;
                        // When a paper space layout is active (TileMode false), switching TILEMODE
                        // to 1 makes the view change apply to model space.
                        if (!tilemode)
                            Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("TILEMODE", 1);
                        var new_view = new ViewTableRecord();
                        // For the radius-75 circle the extents span 150 by 150, so the view fits
                        // the outer circle exactly.
                        new_view.Width  = core.GeometricExtents.MaxPoint.X - core.GeometricExtents.MinPoint.X;
                        new_view.Height = core.GeometricExtents.MaxPoint.Y - core.GeometricExtents.MinPoint.Y;
                        new_view.CenterPoint = new Point2d(core.Center.X, core.Center.Y);
                        ed.SetCurrentView(new_view);

                        // Without the commit, disposing the transaction discards every new entity.
                        scope.Commit();
                    }
                    ed.WriteMessage(rm.GetString("Hello"), Environment.UserName);
                }
            }
            catch (System.Exception ex) { ed.WriteMessage("{0}\n", ex.Message); }
            finally { rm.ReleaseAllResources(); }
        }
    }
}
