// Stand-in for the CAD host's Autodesk.AutoCAD.DatabaseServices API, continued: table styles, tables and table
// templates. No registry serves it. Only what the parts call; nothing is laid out or drawn, settings are stored.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum CellAlignment
    {
        TopLeft = 1,
        MiddleLeft = 4,
        MiddleCenter = 5,
    }

    /// <summary>Flags: each names a built-in cell style.</summary>
    [Flags]
    public enum RowType
    {
        DataRow = 1,
        TitleRow = 2,
        HeaderRow = 4,
    }

    public enum DataType
    {
        Double = 2,
    }

    public enum UnitType
    {
        Distance = 1,
        Area = 4,
    }

    public enum CellMargins
    {
        Left,
        Top,
    }

    [Flags]
    public enum GridLineType
    {
        HorizontalTop = 1,
        HorizontalInside = 2,
        HorizontalBottom = 4,
        VerticalLeft = 8,
        VerticalInside = 16,
        VerticalRight = 32,
        OuterGridLines = HorizontalTop | HorizontalBottom | VerticalLeft | VerticalRight,
        AllGridLines = OuterGridLines | HorizontalInside | VerticalInside,
    }

    public enum ParseOption
    {
        ParseOptionNone,
    }

    [Flags]
    public enum TableCopyOptions
    {
        ColumnWidth = 1,
        RowHeight = 2,
        ConvertFormatToOverrides = 4,
        FillTarget = 8,
    }

    /// <summary>
    /// A table style. Its settings are kept by cell style: the built-in _TITLE, _HEADER and _DATA, which the
    /// row-type flags name, and those made by name on its COM side, which is the style itself.
    /// </summary>
    public sealed class TableStyle : DBObject, IAcadTableStyle
    {
        static readonly (RowType Flag, string CellStyle)[] builtIn = { (RowType.TitleRow, "_TITLE"), (RowType.HeaderRow, "_HEADER"), (RowType.DataRow, "_DATA") };

        public string Description { get; set; }
        public AcTableDirection FlowDirection { get; set; }
        public long TemplateId { get; set; }
        public ObjectId Template => new ObjectId(TemplateId);
        public object AcadObject => this;

        public Dictionary<string, Dictionary<string, object>> CellStyles { get; private set; } =
            builtIn.ToDictionary(s => s.CellStyle, s => new Dictionary<string, object>());

        public void CopyFrom(TableStyle source)
        {
            Description = source.Description;
            FlowDirection = source.FlowDirection;
            TemplateId = source.TemplateId;
            CellStyles = source.CellStyles.ToDictionary(s => s.Key, s => new Dictionary<string, object>(s.Value));
        }

        void Set(string cellStyle, string setting, object value) => CellStyles[cellStyle][setting] = value;

        /// <summary>The built-in cell styles that the row-type flags name.</summary>
        static IEnumerable<string> RowStyles(int rowTypes) => builtIn.Where(s => (rowTypes & (int)s.Flag) != 0).Select(s => s.CellStyle);

        void Set(int rowTypes, string setting, object value)
        {
            foreach (string cellStyle in RowStyles(rowTypes))
                Set(cellStyle, setting, value);
        }

        /// <summary>Keeps a grid setting for each grid line that the flags name.</summary>
        void SetGrid(string cellStyle, string setting, int gridLineTypes, object value)
        {
            for (int line = 1; line <= (int)GridLineType.VerticalRight; line <<= 1)
                if ((gridLineTypes & line) != 0)
                    Set(cellStyle, $"{setting} {(GridLineType)line}", value);
        }

        public void SetBackgroundColorNone(bool value, int rowTypes) => Set(rowTypes, "BackgroundColorNone", value);
        public void SetAlignment(CellAlignment alignment, int rowTypes) => Set(rowTypes, "Alignment", alignment);
        public void SetFormat(string format, RowType rowType) => Set((int)rowType, "Format", format);
        public void SetMargin(CellMargins margin, double value, string cellStyle) => Set(cellStyle, $"{margin}Margin", value);
        public void SetTextStyle(ObjectId textStyle, int rowTypes) => Set(rowTypes, "TextStyle", textStyle);
        public void SetTextHeight(double height, int rowTypes) => Set(rowTypes, "TextHeight", height);
        public void SetColor(Color color, int rowTypes) => Set(rowTypes, "Color", color);

        public void SetDataType(DataType dataType, UnitType unitType, RowType rowType)
        {
            Set((int)rowType, "DataType", dataType);
            Set((int)rowType, "UnitType", unitType);
        }

        public void SetGridLineWeight(LineWeight lineWeight, int gridLineTypes, int rowTypes)
        {
            foreach (string cellStyle in RowStyles(rowTypes))
                SetGrid(cellStyle, "GridLineWeight", gridLineTypes, lineWeight);
        }

        public void SetGridColor(Color color, int gridLineTypes, int rowTypes)
        {
            foreach (string cellStyle in RowStyles(rowTypes))
                SetGrid(cellStyle, "GridColor", gridLineTypes, color);
        }

        public void CreateCellStyle(string cellStyle) => CellStyles.Add(cellStyle, new Dictionary<string, object>());
        public void SetAlignment2(string cellStyle, AcCellAlignment alignment) => Set(cellStyle, "Alignment", (CellAlignment)alignment);
        public void SetFormat2(string cellStyle, string format) => Set(cellStyle, "Format", format);
        public void EnableMergeAll(string cellStyle, bool enable) => Set(cellStyle, "MergeAll", enable);
        public void SetTextStyleId(string cellStyle, long textStyleId) => Set(cellStyle, "TextStyle", new ObjectId(textStyleId));
        public void SetTextHeight2(string cellStyle, double height) => Set(cellStyle, "TextHeight", height);
        public void SetColor2(string cellStyle, AcadAcCmColor color) => Set(cellStyle, "Color", color.ToColor());
        public void SetRotation(string cellStyle, double rotation) => Set(cellStyle, "Rotation", rotation);

        public void SetDataType2(string cellStyle, AcValueDataType dataType, AcValueUnitType unitType)
        {
            Set(cellStyle, "DataType", (DataType)dataType);
            Set(cellStyle, "UnitType", (UnitType)unitType);
        }

        public void SetGridLineWeight2(string cellStyle, AcGridLineType gridLineTypes, Enum lineWeight) =>
            SetGrid(cellStyle, "GridLineWeight", (int)gridLineTypes, (LineWeight)Convert.ToInt32(lineWeight));

        public void SetGridColor2(string cellStyle, AcGridLineType gridLineTypes, AcadAcCmColor color) =>
            SetGrid(cellStyle, "GridColor", (int)gridLineTypes, color.ToColor());
    }

    public sealed class CellContent
    {
        public double Rotation { get; set; }
    }

    public sealed class Cell
    {
        public object Value { get; private set; }
        public List<CellContent> Contents { get; private set; } = new List<CellContent> { new CellContent() };

        public void SetValue(object value, ParseOption option) => Value = value;

        internal Cell Copy() => new Cell { Value = Value, Contents = Contents.Select(c => new CellContent { Rotation = c.Rotation }).ToList() };

        public override string ToString() => Value?.ToString();
    }

    public sealed class Row
    {
        public double Height { get; set; }
        public CellAlignment Alignment { get; set; }
        public string Style { get; set; }

        internal Row Copy() => (Row)MemberwiseClone();
    }

    public sealed class Column
    {
        public double Width { get; set; }
        public CellAlignment Alignment { get; set; }

        internal Column Copy() => (Column)MemberwiseClone();
    }

    public sealed class CellRange
    {
        public int TopRow { get; private set; }
        public int LeftColumn { get; private set; }
        public int BottomRow { get; private set; }
        public int RightColumn { get; private set; }

        public static CellRange Create(Table table, int topRow, int leftColumn, int bottomRow, int rightColumn) =>
            new CellRange { TopRow = topRow, LeftColumn = leftColumn, BottomRow = bottomRow, RightColumn = rightColumn };

        public override string ToString() => $"({TopRow},{LeftColumn})-({BottomRow},{RightColumn})";
    }

    /// <summary>What a table and a template hold: the cells, the row heights, the column widths and the merges.</summary>
    sealed class TableContent
    {
        public Cell[,] Cells;
        public Row[] Rows;
        public Column[] Columns;
        public List<CellRange> MergedRanges = new List<CellRange>();

        public TableContent(int rows, int columns)
        {
            Cells = new Cell[rows, columns];
            for (int row = 0; row < rows; row++)
                for (int column = 0; column < columns; column++)
                    Cells[row, column] = new Cell();
            Rows = Enumerable.Range(0, rows).Select(_ => new Row()).ToArray();
            Columns = Enumerable.Range(0, columns).Select(_ => new Column()).ToArray();
        }

        public TableContent Copy()
        {
            var copy = new TableContent(Rows.Length, Columns.Length)
            {
                Rows = Rows.Select(r => r.Copy()).ToArray(),
                Columns = Columns.Select(c => c.Copy()).ToArray(),
                MergedRanges = MergedRanges.ToList(),
            };
            for (int row = 0; row < Rows.Length; row++)
                for (int column = 0; column < Columns.Length; column++)
                    copy.Cells[row, column] = Cells[row, column].Copy();
            return copy;
        }
    }

    public sealed class Table : Entity
    {
        public ObjectId TableStyle { get; set; }
        public Point3d Position { get; set; }
        /// <summary>
        /// Height and Width hold only what was last set, and sizing rows and columns never changes
        /// them; on the library's table they follow from the row heights and column widths.
        /// </summary>
        public double Height { get; set; }
        public double Width { get; set; }
        public Cell[,] Cells => Content.Cells;
        public Row[] Rows => Content.Rows;
        public Column[] Columns => Content.Columns;
        public List<CellRange> MergedRanges => Content.MergedRanges;

        internal TableContent Content { get; private set; } = new TableContent(0, 0);

        public void SetSize(int rows, int columns) => Content = new TableContent(rows, columns);

        public void MergeCells(CellRange range) => Content.MergedRanges.Add(range);

        /// <summary>Lays the table out from its rows and columns; the stand-in draws nothing, so there is nothing to lay out.</summary>
        public void GenerateLayout() { }

        /// <summary>Takes the template's size, cells, row heights, column widths and merges.</summary>
        public void CopyFrom(TableTemplate template, TableCopyOptions options) => Content = template.Content.Copy();
    }

    public sealed class TableTemplate : DBObject
    {
        internal readonly TableContent Content;

        /// <summary>
        /// The options are not read here: the template always takes a full copy of the table's
        /// cells, row heights, column widths and merges, where the library copies only what the
        /// flags ask for.
        /// </summary>
        public TableTemplate(Table table, TableCopyOptions options) => Content = table.Content.Copy();

        public Cell[,] Cells => Content.Cells;
        public Row[] Rows => Content.Rows;
        public Column[] Columns => Content.Columns;
        public List<CellRange> MergedRanges => Content.MergedRanges;
    }
}
