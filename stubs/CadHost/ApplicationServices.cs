// Stand-in for the CAD host's Autodesk.AutoCAD.ApplicationServices API: no registry serves it. Only what the parts call.
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public sealed class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }
    }

    /// <summary>An open drawing: its database and the editor that works on it.</summary>
    public sealed class Document
    {
        public Document()
        {
            Database = new Database();
            Editor = new Editor(Database);
        }

        public Database Database { get; }
        public Editor Editor { get; }

        public DocumentLock LockDocument() => new DocumentLock();
    }

    /// <summary>The host has one thread, so a lock has nothing to keep out.</summary>
    public sealed class DocumentLock : IDisposable
    {
        public void Dispose() { }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static object GetSystemVariable(string name) => DocumentManager.MdiActiveDocument.Database.GetSystemVariable(name);

        public static void SetSystemVariable(string name, object value) => DocumentManager.MdiActiveDocument.Database.SetSystemVariable(name, value);
    }
}
