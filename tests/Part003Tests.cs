/*
 * Checks the table style part. Building the base style twice leaves one text style and one table
 * style. The template style shares the base cell style names and adds an 8 by 11 header template
 * with nine merged ranges. The two table commands place tables built from each style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests
{
    public class Part003Tests
    {
        /// <summary>
        /// Finds the table style by its name in the drawing's table style dictionary, then opens it
        /// for reading.
        /// </summary>
        static TableStyle Style(Database db, string name) =>
            Host.Open<TableStyle>(db, Host.Open<DBDictionary>(db, db.TableStyleDictionaryId).GetAt(name));

        [Fact]
        public void BaseTableStyleMakesTheTextStyleAndTheCellStylesOnce()
        {
            Database db = Host.NewDrawing();

            // Running the command twice and still finding one text style and one dictionary entry
            // shows that the second run reuses what the first made.
            Host.Run("", "BaseTableStyle", "BaseTableStyle");

            var textStyles = Host.Open<TextStyleTable>(db, db.TextStyleTableId);
            var textStyle = Host.Open<TextStyleTableRecord>(db, Assert.Single(textStyles));
            Assert.Equal(("Текст таблиц", "Arial.ttf", 0.75), (textStyle.Name, textStyle.FileName, textStyle.XScale));
            Assert.Single(Host.Open<DBDictionary>(db, db.TableStyleDictionaryId));
            Dictionary<string, Dictionary<string, object>> cellStyles = Style(db, "Базовый").CellStyles;
            Dictionary<string, object> group = cellStyles["Группа"];
            // Colours compare as "red,green,blue" text.
            Assert.Equal((CellAlignment.MiddleLeft, true, 5.0, "0,63,255"),
                (group["Alignment"], group["MergeAll"], group["TextHeight"], group["Color"].ToString()));
            Assert.Equal((3.5, "255,0,0"), (cellStyles["Формула"]["TextHeight"], cellStyles["Формула"]["Color"].ToString()));
            Assert.Equal("0,153,0", cellStyles["Итого"]["Color"].ToString());
            // One colour object is reused: each grid setting keeps the colour it had at its call.
            Assert.Equal(("70,158,250", "175,39,65"), (group["GridColor HorizontalTop"].ToString(), group["GridColor VerticalInside"].ToString()));
            Assert.Equal((LineWeight.LineWeight050, LineWeight.LineWeight018), (group["GridLineWeight VerticalLeft"], group["GridLineWeight VerticalInside"]));
            // The data cell style reports TopLeft while the group style reports MiddleLeft, so an
            // alignment set by style name reaches only that style.
            Assert.Equal(CellAlignment.TopLeft, cellStyles["_DATA"]["Alignment"]);
        }

        [Fact]
        public void TableStyleWithTemplateBuildsTheBaseStyleAndTheHeaderTemplate()
        {
            Database db = Host.NewDrawing();

            Host.Run("", "TableStyleWithTemplate");

            TableStyle baseStyle = Style(db, "Базовый");
            TableStyle style = Style(db, "Спецификация металла");
            // Equal keys show that the template style carries the same cell style names as the
            // base style.
            Assert.Equal(baseStyle.CellStyles.Keys, style.CellStyles.Keys);
            var template = Host.Open<TableTemplate>(db, style.Template);
            // The template has 8 rows and 11 columns.
            Assert.Equal((8, 11), (template.Cells.GetLength(0), template.Cells.GetLength(1)));
            Assert.Equal(new object[] { "Спецификация металла", "Марка", "Наименование", "Масса, кг" },
                new[] { template.Cells[0, 0], template.Cells[1, 0], template.Cells[1, 2], template.Cells[1, 7] }.Select(c => c.Value));
            Assert.Equal(9, template.MergedRanges.Count);
            // A range reads as (row,column)-(row,column), so this one joins columns 3 and 4 of row
            // 1.
            Assert.Contains("(1,3)-(1,4)", template.MergedRanges.Select(r => r.ToString()));
            // The length heading spans both header rows; the area heading beside it stays one cell.
            Assert.Contains("(1,5)-(2,5)", template.MergedRanges.Select(r => r.ToString()));
        }

        [Fact]
        public void CreateTablePutsABaseStyleTableAtTheOrigin()
        {
            Database db = Host.NewDrawing();

            string output = Host.Run("", "CreateTable");

            // Execute prints a failing command's exception type instead of throwing, so the output
            // is searched for it.
            Assert.DoesNotContain("Exception", output);
            Table table = Assert.Single(Host.ModelSpace<Table>(db));
            Assert.Equal((10, 5), (table.Cells.GetLength(0), table.Cells.GetLength(1)));
            Assert.Equal(Style(db, "Базовый").ObjectId, table.TableStyle);
            Assert.Equal(new Point3d(0, 0, 0), table.Position);
            // LWDISPLAY is converted because its stored value type may differ from int; 1 means
            // the command turned lineweight display on.
            Assert.Equal(1, Convert.ToInt32(Application.GetSystemVariable("LWDISPLAY")));
        }

        [Fact]
        public void CreateTable2FillsATableFromTheTemplate()
        {
            Database db = Host.NewDrawing();

            string output = Host.Run("", "CreateTable2");

            Assert.DoesNotContain("Exception", output);
            Table table = Assert.Single(Host.ModelSpace<Table>(db));
            Assert.Equal((8, 11), (table.Cells.GetLength(0), table.Cells.GetLength(1)));
            Assert.Equal(("Спецификация металла", "Наименование"), (table.Cells[0, 0].Value, table.Cells[1, 2].Value));
            // The table takes its size, its heading texts and all nine merges from the template.
            Assert.Equal(9, table.MergedRanges.Count);
            // Unlike the base style table at the origin, this one is placed at x = 50.
            Assert.Equal(new Point3d(50, 0, 0), table.Position);
        }
    }
}
