using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

namespace RunCommands2015csharp
{
    /// <summary>
    /// Both commands use the same fixed first two points and are registered in the BOOK group as
    /// modal commands.
    /// </summary>
    public class MyCommands
    {
        // ПРИМЕР ВЫПОЛНЕНИЯ ПОСЛЕДОВАТЕЛЬНОСТИ КОМАНД В СИНХРОННОМ РЕЖИМЕ

        [CommandMethod("BOOK", "PLSYN", "PLSYNLocal", CommandFlags.Modal)]
        public void MySync()
        {
            //Получить ссылку на запущенный редактор AutoCAD
            Editor ed = Autodesk.AutoCAD.ApplicationServices.
                    Core.Application.DocumentManager.MdiActiveDocument.Editor;
            /* Запустить последовательность команд в синхронном режиме. */
            ed.Command("_.PLINE", "57,14.2,0", "89,73", "125,8.4", "");
            //Отладочное сообщение в командную строку.
            ed.WriteMessage("\nПолилиния построена. ");
        }

        // ПРИМЕР ВЫПОЛНЕНИЯ ПОСЛЕДОВАТЕЛЬНОСТИ КОМАНД В АСИНХРОННОМ РЕЖИМЕ

        [CommandMethod("BOOK", "PLASYNC", "PLASYNCLocal", CommandFlags.Modal)]
        public async void MyAsync()
        {
            Editor ed = Autodesk.AutoCAD.ApplicationServices.
                    Core.Application.DocumentManager.MdiActiveDocument.Editor;

            // The backslash argument pauses PLINE for the user to pick the third point; if the
            // user cancels or the command fails, the awaited call throws and control lands in the
            // catch below.
            try
            {
                //Выполнить команду в асинхронном режиме
                await ed.CommandAsync("_.PLINE", "57,14.2,0", "89,73", @"\", "");
                // Reached only after PLINE finishes with the empty-string argument, which ends the
                // polyline.
                ed.WriteMessage("\nПолилиния построена с запросом 3-й точки. ");
            }
            catch (System.Exception ex)
            {
                //Отладочное сообщение в командную строку.
                ed.WriteMessage("\nВыполнение команды PLINE прервано ({0}). ", ex.Message);
            }
        }
    }
}
