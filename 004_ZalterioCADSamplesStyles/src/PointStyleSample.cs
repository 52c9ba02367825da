/*
 * Registers a command that sets the active drawing's point display mode and size, writing both
 * header values while the document is locked. No transaction is used.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using cad = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Zalterio.CAD.Samples.Styles
{
    /// <summary>
    /// Установка Стиля Отображения Точек.
    /// </summary>
    public sealed class PointStyleSample
    {
        /// <summary>
        /// Процедура меняет стиль отображения точек.
        /// </summary>
        [CommandMethod("ChangePointStyle")]
        public void CreatePointStyle()
        {
            Document doc = cad.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                db.Pdmode = 35;
                // A negative size is relative to the screen: points are drawn at 10 percent of
                // viewport height.
                db.Pdsize = -10;
            }
        }
    }
}
