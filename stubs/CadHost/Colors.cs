// Stand-in for the CAD host's Autodesk.AutoCAD.Colors API: no registry serves it. Only what the parts call.
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod
    {
        ByLayer,
        ByBlock,
        ByColor,
        ByAci,
    }

    /// <summary>A colour given by a method and an index, or by its red, green and blue values.</summary>
    public sealed class Color
    {
        public ColorMethod ColorMethod { get; private set; }
        public short ColorIndex { get; private set; } = -1;
        public byte Red { get; private set; }
        public byte Green { get; private set; }
        public byte Blue { get; private set; }

        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex) =>
            new Color { ColorMethod = colorMethod, ColorIndex = colorIndex };

        public static Color FromRgb(byte red, byte green, byte blue) =>
            new Color { ColorMethod = ColorMethod.ByColor, Red = red, Green = green, Blue = blue };

        public override string ToString() => ColorIndex < 0 ? $"{Red},{Green},{Blue}" : $"{ColorMethod} {ColorIndex}";
    }
}
