/*
 * Registers four AutoCAD commands that build table styles and tables in the active drawing, each
 * working under a document lock and one transaction. BaseTableStyle ensures a text style, then
 * adds the base table style with three custom cell styles and settings for the built-in ones.
 * TableStyleWithTemplate lays out an 8-by-11 header table, copies the base style under a second
 * name and attaches a template made from that table. CreateTable and CreateTable2 call the style
 * builder when the second style is missing, then add a table to model space, from the base style
 * or from the template, and zoom to extents. The commands find each other's results only by the
 * shared style names.
 */
using System;
using System.Reflection;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using acDb = Autodesk.AutoCAD.DatabaseServices;
using acGe = Autodesk.AutoCAD.Geometry;
using acEd = Autodesk.AutoCAD.EditorInput;
using acCo = Autodesk.AutoCAD.Colors;

namespace Zalterio.CAD.Samples.Styles
{
    /// <summary>
    /// Holds no instance state; each command reads the active document afresh, so commands that
    /// call one another share only the drawing.
    /// </summary>
    public class TableStyleSample
    {
        /// <summary>
        /// The three names below are the keys under which the text style and both table styles are
        /// looked up and stored; the commands rely on them to find what another command created.
        /// </summary>
        const string group = "Samples";
        const string textStyleName = "Текст таблиц";
        const string tableStyleName = "Базовый";
        const string tableStyle2Name = "Спецификация металла";

        /// <summary>
        /// Reuses the text style if it exists, otherwise creates it; stops if the base table style
        /// exists, otherwise creates it and configures the custom cell styles before the built-in
        /// ones.
        /// </summary>
        [CommandMethod(group, "BaseTableStyle", CommandFlags.Modal)]
        public void BaseTableStyle_Command()
        {
            Document doc = acApp.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            acDb.Database db = doc.Database;
            acEd.Editor ed = doc.Editor;

            // The lock is needed to write to the document and is released only after the
            // transaction inside is disposed.
            using (DocumentLock dl = doc.LockDocument())
            {
                AcadDocument acadDoc = (AcadDocument)DocumentExtension.GetAcadDocument(acApp.DocumentManager.MdiActiveDocument);
                using (acDb.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Текстовый стиль
                    acDb.TextStyleTable ts = tr.GetObject(db.TextStyleTableId, acDb.OpenMode.ForWrite) as acDb.TextStyleTable;
                    acDb.ObjectId textStyleId = acDb.ObjectId.Null;
                    // Checking the name first keeps a repeated run from adding a second record
                    // with the same name.
                    if (ts.Has(textStyleName))
                    {
                        textStyleId = ts[textStyleName];
                    }
                    else
                    {
                        acDb.TextStyleTableRecord tsr = new acDb.TextStyleTableRecord();
                        tsr.Name = textStyleName;
                        tsr.FileName = "Arial.ttf";
                        // An XScale of 0.75 draws the Arial glyphs at three quarters of their
                        // normal width.
                        tsr.XScale = 0.75;

                        ts.Add(tsr);
                        tr.AddNewlyCreatedDBObject(tsr, true);

                        // The record gets its ObjectId when ts.Add puts it in the database, so
                        // this read must follow the Add.
                        textStyleId = tsr.ObjectId;
                    }

                    // Словарь стилей таблиц
                    acDb.DBDictionary tableStyles = tr.GetObject(db.TableStyleDictionaryId, acDb.OpenMode.ForWrite) as acDb.DBDictionary;

                    acDb.ObjectId tableStyleId = acDb.ObjectId.Null;
                    if (tableStyles.Contains(tableStyleName))
                    {
                        // Returning here disposes the transaction without Commit, so a text style
                        // created above in this same call is not kept.
                        return;
                    }
                    else
                    {
                        acDb.TableStyle tbStyle = new acDb.TableStyle();

                        // SetAt files the new style in the dictionary under the name and returns
                        // its id; the transaction then owns the object and closes it on commit.
                        tableStyleId = tableStyles.SetAt(tableStyleName, tbStyle);
                        tr.AddNewlyCreatedDBObject(tbStyle, true);

                        // FlowDirection is set through the COM wrapper of the same style, so rows
                        // of tables using it run from top to bottom.
                        IAcadTableStyle tbAcadSO = (IAcadTableStyle)tbStyle.AcadObject;
                        tbAcadSO.FlowDirection = AcTableDirection.acTableTopToBottom;
                        tbStyle.Description = "Этот табличный стиль создан программно.";

                        // Стили ячеек
                        CreateCustomCellStyles(tbStyle, textStyleId, db.ContinuousLinetype);

                        // Встроенные стили
                        InitializeEmbededCellStyles(tbStyle, textStyleId);
                    }

                    // Without Commit, disposing the transaction would discard the text style and
                    // the table style.
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Stops if the second style exists; otherwise makes sure the base style exists, lays out a
        /// sample table in memory, copies the base style under the second name and attaches a
        /// template built from the table.
        /// </summary>
        [CommandMethod(group, "TableStyleWithTemplate", CommandFlags.Modal)]
        public void TableStyleWithTemplate_Command()
        {
            Document doc = acApp.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            acDb.Database db = doc.Database;
            acEd.Editor ed = doc.Editor;

            using (DocumentLock dl = doc.LockDocument())
            {
                AcadDocument acadDoc = (AcadDocument)DocumentExtension.GetAcadDocument(acApp.DocumentManager.MdiActiveDocument);
                using (acDb.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Словарь стилей таблиц
                    acDb.DBDictionary tableStyles = tr.GetObject(db.TableStyleDictionaryId, acDb.OpenMode.ForWrite) as acDb.DBDictionary;

                    acDb.TableStyle tableStyle = null;
                    acDb.ObjectId tableStyleId = acDb.ObjectId.Null;

                    if (tableStyles.Contains(tableStyle2Name))
                    {
                        // An existing second style means the template was already made, so nothing
                        // is redone.
                        return;
                    }

                    if (!tableStyles.Contains(tableStyleName))
                    {
                        // This runs its own lock and transaction nested inside the open one and
                        // commits them, so the base style is found by name just below.
                        BaseTableStyle_Command();
                    }

                    tableStyleId = tableStyles.GetAt(tableStyleName);
                    tableStyle = tr.GetObject(tableStyleId, acDb.OpenMode.ForWrite) as acDb.TableStyle;

                    IAcadTableStyle tableStyleAcadSO
                        = (IAcadTableStyle)tableStyle.AcadObject;

                    //Создание и задание свойств таблицы
                    acDb.Table table = new acDb.Table();
                    // Takes the drawing's current defaults before the style and size are set.
                    table.SetDatabaseDefaults();
                    table.TableStyle = tableStyleId;

                    table.Position = new acGe.Point3d(0, 0, 0);
                    // 8 rows by 11 columns; TextArray, the fill loops, the column widths and the
                    // merge ranges below all assume this size.
                    table.SetSize(8, 11);

                    // The per-row and per-column sizes set below add up to 8 × 8 = 64 high and
                    // 10+10+50+10+10+15+10+15+15+25+15 = 185 wide.
                    table.Height = 15;
                    table.Width = 20;
                    table.ColorIndex = 5;

                    //Заполнение таблицы
                    // Every cell is preset to an empty string so that the fill loop below can set
                    // all 88 cells without hitting null.
                    string[,] TextArray = new string[8, 11];
                    for (int row = 0; row < 8; row++)
                    {
                        for (int column = 0; column < 11; column++)
                        {
                            TextArray[row, column] = String.Empty;
                        }
                    }

                    // Row 0 holds the title, rows 1 and 2 a two-level header, and rows 3 to 7 stay
                    // empty for data.
                    TextArray[0, 0] = tableStyle2Name;

                    TextArray[1, 0] = "Марка";
                    TextArray[1, 1] = "Поз.";
                    TextArray[1, 2] = "Наименование";
                    // Column 4 gets no row-1 text because cells (1,3) and (1,4) are merged later,
                    // so "Сечение" spans both, with "t" and the area heading under them in row 2.
                    TextArray[1, 3] = "Сечение";
                    TextArray[1, 5] = "Длина";
                    TextArray[1, 6] = "Кол.";
                    TextArray[1, 7] = "Масса, кг";

                    // Likewise "Масса, кг" spans merged cells (1,7) and (1,8), with its two
                    // sub-headings below.
                    TextArray[2, 7] = "ед.";
                    TextArray[2, 8] = "общ.";

                    TextArray[1, 9] = "Материал";
                    TextArray[1, 10] = "Приме- чание";

                    TextArray[2, 3] = "t";

                    // This value carries MText formatting codes instead of plain text.
                    TextArray[2, 4] = @"\A1;{A, см\H0.7x;\S2^;}";

                    for (int row = 0; row < 8; row++)//таблица строк
                    {
                        for (int column = 0; column < 11; column++)//колонок
                        {
                            // ParseOptionNone stores each string as given instead of trying to
                            // read it as a number or other typed value.
                            table.Cells[row, column].SetValue(TextArray[row, column], acDb.ParseOption.ParseOptionNone);
                        }
                        table.Rows[row].Height = 8;
                    }

                    table.Columns[0].Width = 10;
                    table.Columns[1].Width = 10;
                    table.Columns[2].Width = 50;

                    table.Columns[3].Width = 10;

                    table.Columns[4].Width = 10;
                    table.Columns[5].Width = 15;

                    table.Columns[6].Width = 10;
                    table.Columns[7].Width = 15;

                    table.Columns[8].Width = 15;
                    table.Columns[9].Width = 25;
                    table.Columns[10].Width = 15;

                    // Only columns 0 to 7 are centered; data cells in columns 8 to 10 keep the
                    // alignment from the style.
                    for (int column = 0; column < 8; column++)
                    {
                        table.Columns[column].Alignment = acDb.CellAlignment.MiddleCenter;
                    }

                    // Rows 0 to 2 use the built-in _TITLE and _HEADER cell styles, so the settings
                    // made for those styles apply to them.
                    for (int row = 0; row < 3; row++)
                    {
                        table.Rows[row].Alignment = acDb.CellAlignment.MiddleCenter;

                        if (row == 0)
                            table.Rows[row].Style = "_TITLE";
                        else
                            table.Rows[row].Style = "_HEADER";
                    }

                    // Turns the "Марка" and "Поз." headings by π/2 (90°) so they run vertically in
                    // their 10-unit-wide columns.
                    table.Cells[1, 0].Contents[0].Rotation = Math.PI / 2;
                    table.Cells[1, 1].Contents[0].Rotation = Math.PI / 2;
                    // Each range goes from (top row, left column) to (bottom row, right column):
                    // seven of them join rows 1 and 2 in one column, while the profile and mass
                    // ranges join two columns in row 1.
                    acDb.CellRange rangeMark = acDb.CellRange.Create(table, 1, 0, 2, 0);
                    acDb.CellRange rangePosition = acDb.CellRange.Create(table, 1, 1, 2, 1);
                    acDb.CellRange rangeName = acDb.CellRange.Create(table, 1, 2, 2, 2);

                    acDb.CellRange rangeCount = acDb.CellRange.Create(table, 1, 6, 2, 6);

                    acDb.CellRange rangeMaterial = acDb.CellRange.Create(table, 1, 9, 2, 9);
                    acDb.CellRange rangeNote = acDb.CellRange.Create(table, 1, 10, 2, 10);

                    acDb.CellRange rangeProfile = acDb.CellRange.Create(table, 1, 3, 1, 4);
                    // Joins the "Длина" heading in cell (1,5) with cell (2,5) beneath it.
                    acDb.CellRange rangeLength = acDb.CellRange.Create(table, 1, 5, 2, 5);

                    acDb.CellRange rangeMass = acDb.CellRange.Create(table, 1, 7, 1, 8);

                    // Each heading was put in the top-left cell of its range, with the other cells
                    // of the range left empty.
                    table.MergeCells(rangeMark);
                    table.MergeCells(rangePosition);
                    table.MergeCells(rangeName);

                    table.MergeCells(rangeCount);

                    table.MergeCells(rangeMaterial);
                    table.MergeCells(rangeNote);

                    table.MergeCells(rangeProfile);
                    table.MergeCells(rangeLength);

                    table.MergeCells(rangeMass);

                    // Recomputes the layout after the sizing and merging, before the table becomes
                    // the template source.
                    table.GenerateLayout();

                    acDb.TableStyle tableStyle2 = new acDb.TableStyle();
                    // The second style starts with the base style's settings and differs by the
                    // template attached below.
                    tableStyle2.CopyFrom(tableStyle);

                    // Storing the copy in the dictionary gives it a database id before its COM
                    // wrapper is used.
                    acDb.ObjectId tableStyleId2 = tableStyles.SetAt(tableStyle2Name, tableStyle2);
                    tr.AddNewlyCreatedDBObject(tableStyle2, true);

                    // Create the template from the table and add it to db.
                    acDb.TableTemplate tableTemplate =
                        new acDb.TableTemplate(table, acDb.TableCopyOptions.ColumnWidth |
                                                      acDb.TableCopyOptions.RowHeight |
                                                      acDb.TableCopyOptions.ConvertFormatToOverrides);

                    // The template is not placed in a dictionary or block; AddDBObject alone gives
                    // it a database id for the style to refer to.
                    db.AddDBObject(tableTemplate);
                    tr.AddNewlyCreatedDBObject(tableTemplate, true);

                    IAcadTableStyle tableStyle2AcadSO
                        = (IAcadTableStyle)tableStyle2.AcadObject;


                    // TemplateId takes the id as an integer, so the template's ObjectId goes in as
                    // the 64-bit value of its OldIdPtr; CreateTable2 reads it back through
                    // TableStyle.Template.
                    tableStyle2AcadSO.TemplateId = tableTemplate.ObjectId.OldIdPtr.ToInt64();


                    // The sample table is never appended to a block, so only the copied style and
                    // the template are added to the database.
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Makes sure both styles exist, then places an empty 10-row, 5-column table using the base
        /// style at the origin of model space.
        /// </summary>
        [CommandMethod(group, "CreateTable", CommandFlags.Modal)]//создание таблицы
        public void CreateTable()
        {
            Document doc = acApp.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            acDb.Database db = doc.Database;

            using (DocumentLock dl = doc.LockDocument())
            {
                using (acDb.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    acDb.DBDictionary tableStyles = tr.GetObject(db.TableStyleDictionaryId, acDb.OpenMode.ForRead) as acDb.DBDictionary;
                    // One check covers both names: building the second style also builds the base
                    // style when it is missing, and the base style is what is read next.
                    if (!tableStyles.Contains(tableStyle2Name))
                        TableStyleWithTemplate_Command();

                    acDb.TableStyle tableStyle = tr.GetObject(tableStyles.GetAt(tableStyleName), acDb.OpenMode.ForRead) as acDb.TableStyle;

                    // LWDISPLAY 1 turns on line weight display so the grid weights set in the
                    // styles show on screen.
                    acApp.SetSystemVariable("LWDISPLAY", 1);

                    acDb.Table table = new acDb.Table();
                    table.SetDatabaseDefaults();
                    table.TableStyle = tableStyle.ObjectId;
                    table.SetSize(10, 5);
                    // GenerateLayout sizes the 10 rows and 5 columns from the style before the
                    // table is placed.
                    table.GenerateLayout();
                    table.Position = new acGe.Point3d(0, 0, 0);

                    acDb.BlockTable bt = tr.GetObject(db.BlockTableId, acDb.OpenMode.ForRead) as acDb.BlockTable;
                    // Model space must be open for write to append the table.
                    acDb.BlockTableRecord btr = tr.GetObject(bt[acDb.BlockTableRecord.ModelSpace], acDb.OpenMode.ForWrite)
                        as acDb.BlockTableRecord;

                    btr.AppendEntity(table);
                    tr.AddNewlyCreatedDBObject(table, true);

                    tr.Commit();
                }
            }

            // ZoomExtents is invoked by late binding on the COM application, after the lock and
            // transaction have closed, so the new table comes into view.
            object app = acApp.AcadApplication;
            app.GetType().InvokeMember("ZoomExtents", BindingFlags.InvokeMethod, null, app, null);
        }

        /// <summary>
        /// Same setup as CreateTable, but the table is built from the template attached to the
        /// second style and placed 50 units along x.
        /// </summary>
        [CommandMethod(group, "CreateTable2", CommandFlags.Modal)]//создание таблицы по шаблону
        public void CreateTable2()
        {
            Document doc = acApp.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            acDb.Database db = doc.Database;

            using (DocumentLock dl = doc.LockDocument())
            {
                using (acDb.Transaction tr = db.TransactionManager.StartTransaction())
                {
                    acDb.DBDictionary tableStyles = tr.GetObject(db.TableStyleDictionaryId, acDb.OpenMode.ForRead) as acDb.DBDictionary;
                    if (!tableStyles.Contains(tableStyle2Name))
                        TableStyleWithTemplate_Command();

                    acDb.TableStyle tableStyle = tr.GetObject(tableStyles.GetAt(tableStyle2Name), acDb.OpenMode.ForRead) as acDb.TableStyle;

                    // tableStyle.Template holds the id that TableStyleWithTemplate stored through
                    // TemplateId.
                    acDb.TableTemplate tableStyleTemplate = tr.GetObject(tableStyle.Template, acDb.OpenMode.ForRead)
                        as acDb.TableTemplate;

                    acApp.SetSystemVariable("LWDISPLAY", 1);

                    acDb.Table table = new acDb.Table();
                    // The table gets its rows, columns and content from the template, so unlike
                    // CreateTable no SetSize or TableStyle is set here.
                    table.CopyFrom(tableStyleTemplate, acDb.TableCopyOptions.FillTarget);
                    table.GenerateLayout();

                    table.Position = new acGe.Point3d(50, 0, 0);

                    acDb.BlockTable bt = tr.GetObject(db.BlockTableId, acDb.OpenMode.ForRead) as acDb.BlockTable;
                    acDb.BlockTableRecord btr = tr.GetObject(bt[acDb.BlockTableRecord.ModelSpace], acDb.OpenMode.ForWrite)
                        as acDb.BlockTableRecord;

                    btr.AppendEntity(table);
                    tr.AddNewlyCreatedDBObject(table, true);

                    tr.Commit();
                }
            }

            object app = acApp.AcadApplication;
            app.GetType().InvokeMember("ZoomExtents", BindingFlags.InvokeMethod, null, app, null);
        }

        /// <summary>
        /// Configures the built-in cell styles of a new table style: body background, alignment and
        /// number format, _HEADER margins and rotation, text style, height and color per row type,
        /// and grid weights and colors.
        /// </summary>
        private void InitializeEmbededCellStyles(acDb.TableStyle tableStyle, acDb.ObjectId textStyleId)
        {
            acDb.Database database = tableStyle.Database;

            IAcadTableStyle tableStyleAcadSO = (IAcadTableStyle)tableStyle.AcadObject;

            // The COM color class name ends in the running product's major version, so it is built
            // at run time.
            string sTypeName = string.Format("Autocad.AcCmColor.{0}", acApp.Version.Major);

            AcadAcCmColor acCol = ((AcadApplication)acApp.AcadApplication).GetInterfaceObject(sTypeName) as AcadAcCmColor;

            acCol.SetRGB(250, 0, 0);

            // Без заливки фона
            tableStyle.SetBackgroundColorNone(true, 1);

            // Выравнивание в ячейках тела
            tableStyle.SetAlignment(acDb.CellAlignment.TopLeft, 1);

            // Формат ячеек
            tableStyle.SetFormat("%lu2%pr3%ps[,%]", acDb.RowType.DataRow);
            // Data cells are typed as double values with distance units; the format string above
            // sets how they display.
            tableStyle.SetDataType(acDb.DataType.Double, acDb.UnitType.Distance, acDb.RowType.DataRow);

            // Отступы ячеек
            string embededCellStyle = "_HEADER";

            // A margin of 1 drawing unit on the left and top of _HEADER cells.
            const double indent = 1;
            tableStyle.SetMargin(acDb.CellMargins.Left, indent, embededCellStyle);
            tableStyle.SetMargin(acDb.CellMargins.Top, indent, embededCellStyle);

            // Merge-флаг
            tableStyleAcadSO.EnableMergeAll(embededCellStyle, false);

            // Текстовые стили
            tableStyle.SetTextStyle(textStyleId, (int)acDb.RowType.TitleRow);
            // All three row types share one text style; only the heights below differ, 5.0 for the
            // title and 3.5 for header and data.
            tableStyle.SetTextStyle(textStyleId, (int)acDb.RowType.HeaderRow);
            tableStyle.SetTextStyle(textStyleId, (int)acDb.RowType.DataRow);

            tableStyle.SetTextHeight(5.0, (int)acDb.RowType.TitleRow);
            tableStyle.SetTextHeight(3.5, (int)acDb.RowType.HeaderRow);
            tableStyle.SetTextHeight(3.5, (int)acDb.RowType.DataRow);

            // Цвета текста
            acCo.Color colortitle = acCo.Color.FromColorIndex(acCo.ColorMethod.ByColor, 10);
            acCo.Color colorHeader = acCo.Color.FromColorIndex(acCo.ColorMethod.ByColor, 210);
            acCo.Color colorDataRow = acCo.Color.FromColorIndex(acCo.ColorMethod.ByColor, 10);

            tableStyle.SetColor(colortitle, (int)acDb.RowType.TitleRow);
            tableStyle.SetColor(colorHeader, (int)acDb.RowType.HeaderRow);
            tableStyle.SetColor(colorDataRow, (int)acDb.RowType.DataRow);

            // Ориентация строк (в градусах)
            const double angleDataRow = 0;

            // The angle is kept in degrees and converted to radians; 0 leaves header text
            // unrotated, while two header cells of the template table are turned separately.
            tableStyleAcadSO.SetRotation(embededCellStyle, angleDataRow * Math.PI / 180);

            // Границы линий
            tableStyle.SetGridLineWeight(acDb.LineWeight.LineWeight050, (int)acDb.GridLineType.VerticalInside, 1);
            // The last argument picks the row types: the first three calls share one set, and the
            // fourth, with another set, gives one weight to all grid lines.
            tableStyle.SetGridLineWeight(acDb.LineWeight.LineWeight018, (int)acDb.GridLineType.HorizontalInside, 1);
            tableStyle.SetGridLineWeight(acDb.LineWeight.LineWeight050, (int)acDb.GridLineType.OuterGridLines, 1);
            tableStyle.SetGridLineWeight(acDb.LineWeight.LineWeight050, (int)acDb.GridLineType.AllGridLines, 4);

            acDb.ObjectId overLinetypeId = database.ContinuousLinetype;

            // Цвет линий
            acCo.Color linetypeColor = acCo.Color.FromColorIndex(acCo.ColorMethod.ByColor, 90);
            // Grid line types are flags, so ORing OuterGridLines and VerticalInside colors both
            // with one call; the horizontal inside lines of the same row types get a second color
            // below.
            tableStyle.SetGridColor(linetypeColor, (int)(acDb.GridLineType.OuterGridLines | acDb.GridLineType.VerticalInside), 1);
            tableStyle.SetGridColor(linetypeColor, (int)acDb.GridLineType.AllGridLines, 4);
            acCo.Color linetypeColor2 = acCo.Color.FromColorIndex(acCo.ColorMethod.ByColor, 130);
            tableStyle.SetGridColor(linetypeColor2, (int)acDb.GridLineType.HorizontalInside, 1);
        }

        /// <summary>
        /// Creates three named cell styles through the COM wrapper and gives each alignment, area
        /// format, margins, merge flag, text style, height, text color, grid weights and grid
        /// colors; conditions and a switch on the name make them differ.
        /// </summary>
        private void CreateCustomCellStyles(acDb.TableStyle tableStyle, acDb.ObjectId textStyleId, acDb.ObjectId linetypeId)
        {
            IAcadTableStyle tableStyleAcadSO = (IAcadTableStyle)tableStyle.AcadObject;

            // Создание кастомных типовых стилей с произвольным именем:
            string[] CellStyleName = new string[] { "Группа", "Формула", "Итого" };
            foreach (string CellStyleGroup in CellStyleName)

            {
                // Called only from BaseTableStyle_Command on a style it has just created, so each
                // name is new to that style.
                tableStyleAcadSO.CreateCellStyle(CellStyleGroup);
                {
                    string sTypeName = string.Format("Autocad.AcCmColor.{0}", acApp.Version.Major);

                    // One color object per cell style; it is reset with SetRGB before each use,
                    // first for the text color, then the outer grid, then the inner grid.
                    AcadAcCmColor acCol = ((AcadApplication)acApp.AcadApplication).GetInterfaceObject(sTypeName) as AcadAcCmColor;

                    acCol.SetRGB(149, 203, 149);
                    // Выравнивание
                    tableStyleAcadSO.SetAlignment2(CellStyleGroup, CellStyleGroup == "Группа" ? AcCellAlignment.acMiddleLeft : AcCellAlignment.acMiddleCenter);

                    // Формат ячеек
                    tableStyleAcadSO.SetFormat2(CellStyleGroup, "%au0%pr3");
                    // Values are typed as doubles in area units, shown through the format string
                    // above.
                    tableStyleAcadSO.SetDataType2(CellStyleGroup, AcValueDataType.acDouble, AcValueUnitType.acUnitArea);

                    // Same 1-unit left and top margins as the built-in _HEADER style.
                    tableStyle.SetMargin(acDb.CellMargins.Left, 1, CellStyleGroup);
                    tableStyle.SetMargin(acDb.CellMargins.Top, 1, CellStyleGroup);

                    // Merge-флаг
                    tableStyleAcadSO.EnableMergeAll(CellStyleGroup, CellStyleGroup == "Группа");

                    // Текстовый стиль
                    tableStyleAcadSO.SetTextStyleId(CellStyleGroup, textStyleId.OldIdPtr.ToInt64());

                    // Размер текста
                    tableStyleAcadSO.SetTextHeight2(CellStyleGroup, CellStyleGroup == "Формула" ? 3.5 : 5.0);

                    // Цвет текста
                    switch (CellStyleGroup)
                    {
                        // Each of the three names gets its own text color, for example (0, 153, 0)
                        // for "Итого".
                        case "Группа":
                            acCol.SetRGB(0, 63, 255);
                            break;
                        case "Формула":
                            acCol.SetRGB(255, 0, 0);
                            break;
                        case "Итого":
                            acCol.SetRGB(0, 153, 0);
                            break;
                    }

                    // The text color goes in after the switch has set the RGB for this name.
                    tableStyleAcadSO.SetColor2(CellStyleGroup, acCol);

                    // Ориентация строк (в градусах)
                    double angleValue = 0;

                    // Degrees converted to radians; 0 leaves the text unrotated.
                    tableStyleAcadSO.SetRotation(CellStyleGroup, angleValue * Math.PI / 180);

                    // Границы линий

                    // Вес линий
                    tableStyleAcadSO.SetGridLineWeight2(CellStyleGroup, AcGridLineType.acHorzTop | AcGridLineType.acHorzBottom | AcGridLineType.acVertLeft | AcGridLineType.acVertRight, ACAD_LWEIGHT.acLnWt050);
                    // acVertInside is set to acLnWt018 here and again together with acHorzInside,
                    // while the four outer edges keep acLnWt050.
                    tableStyleAcadSO.SetGridLineWeight2(CellStyleGroup, AcGridLineType.acVertInside, ACAD_LWEIGHT.acLnWt018);
                    tableStyleAcadSO.SetGridLineWeight2(CellStyleGroup, AcGridLineType.acHorzInside | AcGridLineType.acVertInside, ACAD_LWEIGHT.acLnWt018);

                    acCol.SetRGB(70, 158, 250);
                    // The four outer edges of each cell style take this blue; the inside lines get
                    // a different color next.
                    tableStyleAcadSO.SetGridColor2(CellStyleGroup, AcGridLineType.acHorzTop | AcGridLineType.acHorzBottom | AcGridLineType.acVertLeft | AcGridLineType.acVertRight, acCol);

                    acCol.SetRGB(175, 39, 65);
                    tableStyleAcadSO.SetGridColor2(CellStyleGroup, AcGridLineType.acHorzInside | AcGridLineType.acVertInside, acCol);
                }
            }
        }
    }
}
