using System;
using System.IO;
using System.Resources;
using System.Reflection;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

namespace Zalterio.CAD.Samples
{
    /// <summary>
    /// AutoCAD calls Initialize when it loads this assembly and Terminate when it unloads it.
    /// </summary>
    public sealed class Extention : IExtensionApplication
    {
        #region Interface implementation

        /// <summary>
        /// Helps AutoCAD manage the loading of this extension assembly by
        /// laying out what should happen when AutoCAD Initializes this
        /// assembly ('on boot').
        /// </summary>
        public void Initialize()
        {
            var rm = new ResourceManager(typeof(Commands));
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            var db = doc.Database;
            var ed = doc.Editor;

            try
            {
                using (var locker = doc.LockDocument())
                {
                    // Only the file name is shown, not the full path the assembly was loaded from.
                    ed.WriteMessage(rm.GetString("Initialize"), Path.GetFileName(typeof(Extention).Assembly.Location));
                    ed.WriteMessage("\n{0}\n{1}\n", rm.GetString("Copyright"), rm.GetString("About"));
                }
            }
            catch (System.Exception ex) { ed.WriteMessage("{0}\n", ex.Message); }
            finally { rm.ReleaseAllResources(); }
        }

        /// <summary>
        /// Helps AutoCAD manage the unloading of this extension assembly.
        /// </summary>
        public void Terminate()
        {
        }

        #endregion
    }
}
