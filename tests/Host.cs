/*
 * Gives the tests one shared way into the console host. The static constructor makes a drawing and
 * loads four sample parts with their output swallowed. Capture swaps standard input and output
 * around an action and restores them even when the action throws. Run feeds typed text to
 * commands, and Open and ModelSpace read objects back through short transactions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CadHost;
using Xunit;

// The host has one active drawing, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Drives the host's own loader and dispatcher, with standard input and output redirected.</summary>
    static class Host
    {
        /// <summary>
        /// Runs before the first use of any member, so every test finds the parts loaded and their
        /// commands registered before it makes its own drawing.
        /// </summary>
        static Host() => Capture(() =>
        {
            Program.NewDrawing();
            Program.Load(typeof(Zalterio.CAD.Samples.Commands).Assembly.Location);
            Program.Load(typeof(RunCommands2015csharp.MyCommands).Assembly.Location);
            Program.Load(typeof(Zalterio.CAD.Samples.Styles.TableStyleSample).Assembly.Location);
            Program.Load(typeof(Zalterio.CAD.Samples.Styles.DimStyleSample).Assembly.Location);
        });

        /// <summary>
        /// The first call also runs the static constructor, so the parts are loaded before the
        /// returned fresh drawing becomes the active one.
        /// </summary>
        public static Database NewDrawing() => Program.NewDrawing().Database;

        public static string Capture(Action action, string input = "")
        {
            TextWriter output = Console.Out;
            TextReader typed = Console.In;
            var written = new StringWriter();
            Console.SetOut(written);
            // Each ReadLine takes the next line of input; once the input is used up it gives null,
            // which the host's point prompt turns into a cancel with "end of input".
            Console.SetIn(new StringReader(input));
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(output);
                Console.SetIn(typed);
            }
            // Only what was written while the action ran is returned, because the writer is new
            // for each call.
            return written.ToString();
        }

        /// <summary>Runs the commands in the active drawing, as if typed, and returns what they wrote.</summary>
        public static string Run(string input, params string[] commands) => Capture(() =>
        {
            foreach (string command in commands)
                Program.Execute(command);
        }, input);

        public static T Open<T>(Database db, ObjectId id) where T : DBObject
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return (T)tr.GetObject(id, OpenMode.ForRead);
        }

        /// <summary>
        /// Opens each id of the model space block record and keeps the objects of type T, in the
        /// order the record yields them.
        /// </summary>
        public static List<T> ModelSpace<T>(Database db) =>
            Open<BlockTableRecord>(db, SymbolUtilityServices.GetBlockModelSpaceId(db)).Select(id => Open<DBObject>(db, id)).OfType<T>().ToList();
    }
}
