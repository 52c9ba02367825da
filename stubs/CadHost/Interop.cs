// Stand-in for the CAD host's COM interop API (Autodesk.AutoCAD.Interop and .Common): no registry serves it.
// Only what the parts call.
using System;
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.Interop
{
    public class AcadApplication
    {
        /// <summary>Makes the COM object of a class name; the one class here is the colour of this host version.</summary>
        public object GetInterfaceObject(string progId) =>
            progId.Equals("Autocad.AcCmColor." + ApplicationServices.Application.Version.Major, StringComparison.OrdinalIgnoreCase)
                ? new Common.AcadAcCmColor()
                : throw new ArgumentException($"No COM class is registered as {progId}.");

        /// <summary>Fits the view to the drawing. The stand-in has no display, so there is nothing to fit.</summary>
        public void ZoomExtents() { }
    }

    public class AcadDocument { }
}

namespace Autodesk.AutoCAD.Interop.Common
{
    public class AcadAcCmColor
    {
        byte red, green, blue;

        public void SetRGB(int red, int green, int blue)
        {
            this.red = (byte)red;
            this.green = (byte)green;
            this.blue = (byte)blue;
        }

        /// <summary>A copy of the colour as it is now.</summary>
        internal Color ToColor() => Color.FromRgb(red, green, blue);
    }

    public enum AcTableDirection
    {
        acTableTopToBottom,
    }

    public enum AcCellAlignment
    {
        acMiddleLeft = 4,
        acMiddleCenter = 5,
    }

    public enum AcValueDataType
    {
        acDouble = 2,
    }

    public enum AcValueUnitType
    {
        acUnitArea = 4,
    }

    [Flags]
    public enum AcGridLineType
    {
        acHorzTop = 1,
        acHorzInside = 2,
        acHorzBottom = 4,
        acVertLeft = 8,
        acVertInside = 16,
        acVertRight = 32,
    }

    /// <summary>The COM side of a table style, where cell styles are made and set by name.</summary>
    public interface IAcadTableStyle
    {
        AcTableDirection FlowDirection { get; set; }
        long TemplateId { get; set; }
        void CreateCellStyle(string cellStyle);
        void SetAlignment2(string cellStyle, AcCellAlignment alignment);
        void SetFormat2(string cellStyle, string format);
        void SetDataType2(string cellStyle, AcValueDataType dataType, AcValueUnitType unitType);
        void EnableMergeAll(string cellStyle, bool enable);
        void SetTextStyleId(string cellStyle, long textStyleId);
        void SetTextHeight2(string cellStyle, double height);
        void SetColor2(string cellStyle, AcadAcCmColor color);
        void SetRotation(string cellStyle, double rotation);
        /// <summary>
        /// The line weight is the part's ACAD_LWEIGHT: marked as an embedded interop type, it can be named only in
        /// the assembly that compiles it, and a second copy would not convert to it.
        /// </summary>
        void SetGridLineWeight2(string cellStyle, AcGridLineType gridLineTypes, Enum lineWeight);
        void SetGridColor2(string cellStyle, AcGridLineType gridLineTypes, AcadAcCmColor color);
    }
}
