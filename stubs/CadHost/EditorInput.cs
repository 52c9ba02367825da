// Stand-in for the CAD host's Autodesk.AutoCAD.EditorInput API: no registry serves it. Only what the parts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>The command line: messages go to standard output, typed input comes from standard input.</summary>
    public sealed class Editor
    {
        readonly Database database;
        ViewTableRecord currentView;

        internal Editor(Database database) => this.database = database;

        public void WriteMessage(string message, params object[] parameter) => Console.Write(message, parameter);

        public void SetCurrentView(ViewTableRecord value) => currentView = value;

        public ViewTableRecord GetCurrentView() => currentView;

        /// <summary>Runs a command with its inputs; a cancelled input throws.</summary>
        public void Command(params object[] parameter) => RunPline(parameter);

        /// <summary>The host has one thread, so the command has finished when the task is returned.</summary>
        public Task CommandAsync(params object[] parameter)
        {
            try
            {
                RunPline(parameter);
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                return Task.FromException(ex);
            }
        }

        /// <summary>
        /// PLINE, the one command the parts run: each "x,y[,z]" is the next vertex, "\" reads the point
        /// from standard input and "" ends the polyline and appends it to model space.
        /// </summary>
        void RunPline(object[] parameter)
        {
            if (parameter.Length == 0 || !"PLINE".Equals(((string)parameter[0]).TrimStart('_', '.'), StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("The host runs no command but PLINE from code.");
            var vertices = new List<Point3d>();
            foreach (string input in parameter.Skip(1))
            {
                if (input.Length == 0)
                {
                    using (Transaction tr = database.TransactionManager.StartTransaction())
                    {
                        var space = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(database), OpenMode.ForWrite);
                        var polyline = new Polyline(vertices);
                        polyline.SetDatabaseDefaults();
                        space.AppendEntity(polyline);
                        tr.AddNewlyCreatedDBObject(polyline, true);
                        tr.Commit();
                    }
                    return;
                }
                string point = input;
                if (input == @"\")
                {
                    Console.Write("\nSpecify next point: ");
                    point = Console.ReadLine();
                }
                vertices.Add(ParsePoint(point));
            }
        }

        static Point3d ParsePoint(string text)
        {
            string[] parts = text?.Split(',') ?? new string[0];
            var xyz = new double[3];
            bool valid = parts.Length == 2 || parts.Length == 3;
            for (int i = 0; valid && i < parts.Length; i++)
                valid = double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out xyz[i]);
            if (!valid)
                throw new OperationCanceledException(text == null ? "end of input" : $"\"{text}\" is not a point");
            return new Point3d(xyz[0], xyz[1], xyz[2]);
        }
    }
}
