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

    /// <summary>The host application as the parts that call it through its COM side see it.</summary>
    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        public static object AcadApplication { get; } = new Interop.AcadApplication();
        public static Version Version { get; } = new Version(25, 0);

        public static void SetSystemVariable(string name, object value) => Core.Application.SetSystemVariable(name, value);
    }

    public static class DocumentExtension
    {
        public static object GetAcadDocument(this Document document) => new Interop.AcadDocument();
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
