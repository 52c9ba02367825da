/*
 * Gives line weight codes as named integers, each positive name matching its value (acLnWt050 is
 * 50), plus three negative codes for by-layer, by-block and default weights, as the table-style
 * COM calls take them.
 */
namespace Autodesk.AutoCAD.Interop.Common
{
    /// <summary>
    /// Guid and TypeIdentifier mark this as an embedded interop type, so the runtime treats it as
    /// equivalent to the COM library's enum.
    /// </summary>
    [System.Runtime.InteropServices.Guid("F62E4EBF-FFE2-48B9-A228-AF34861F78B4")]
    [System.Runtime.InteropServices.TypeIdentifier("AB513495-C0DC-4E03-AD6E-E851E08428D1", "Autodesk.AutoCAD.Interop.Common.ACAD_LWEIGHT")]
    public enum ACAD_LWEIGHT
    {
        acLnWt000 = 0,
        acLnWt005 = 5,
        acLnWt009 = 9,
        acLnWt013 = 13,
        acLnWt015 = 15,
        acLnWt018 = 18,
        acLnWt020 = 20,
        acLnWt025 = 25,
        acLnWt030 = 30,
        acLnWt035 = 35,
        acLnWt040 = 40,
        acLnWt050 = 50,
        acLnWt053 = 53,
        acLnWt060 = 60,
        acLnWt070 = 70,
        acLnWt080 = 80,
        acLnWt090 = 90,
        acLnWt100 = 100,
        acLnWt106 = 106,
        acLnWt120 = 120,
        acLnWt140 = 140,
        acLnWt158 = 158,
        acLnWt200 = 200,
        acLnWt211 = 211,
        acLnWtByLayer = -1,
        acLnWtByBlock = -2,
        acLnWtByLwDefault = -3,
    }
}
