/*
 * Each test opens a fresh drawing with Host.NewDrawing, runs one or more commands through
 * Host.Run, then reopens records from that same database with Host.Open to check the styles and
 * system variables the commands leave behind. Several tests run a command twice. This checks that
 * the second run finds and updates the existing records instead of adding duplicates or throwing.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests
{
    public class Part004Tests
    {
        /// <summary>
        /// The parent dimension style is looked up by this name, and the child style names checked
        /// below are built by appending a suffix to it.
        /// </summary>
        const string DimStyleName = "Основной без допусков";

        [Fact]
        public void CreateDimStyleMakesTheStyleCurrentWithItsChildren()
        {
            Database db = Host.NewDrawing();

            Host.Run("", "CreateDimStyle");

            var styles = Host.Open<DimStyleTable>(db, db.DimStyleTableId);
            var style = Host.Open<DimStyleTableRecord>(db, styles[DimStyleName]);
            // db.Dimstyle holds the current dimension style id, so this equality shows the command
            // made the new style current.
            Assert.Equal(style.ObjectId, db.Dimstyle);
            Assert.Equal(3.5, db.GetDimstyleData().Dimtxt);
            Assert.Equal("Тип А прямой", Host.Open<TextStyleTableRecord>(db, style.Dimtxsty).Name);
            var blocks = Host.Open<BlockTable>(db, db.BlockTableId);
            Assert.Equal((blocks["_Oblique"], blocks["_Oblique"]), (style.Dimblk1, style.Dimblk2));
            Assert.Equal((3.5, ','), (style.Dimtxt, style.Dimdsep));
            // XData integers are cast to short because a boxed int never equals a boxed short
            // under object equality, so 391 as int would fail against (short)391.
            Assert.Equal(new object[] { "cad_DSTYLE_DIMBREAK", (short)391, 0.0, "cad_DSTYLE_DIMJAG", (short)388, 1.4995 },
                style.XData.Select(v => v.Value is int i ? (short)i : v.Value));
            // Each child exists only as a separate table record named parent plus suffix, for
            // example the parent name followed by "$0".
            foreach (string child in new[] { "$0", "$2", "$3", "$4", "$6", "$7" })
                Assert.True(styles.Has(DimStyleName + child), child);
        }

        [Fact]
        public void CreateDimStyleAgainUpdatesTheSameStyles()
        {
            Database db = Host.NewDrawing();
            Host.Run("", "CreateDimStyle");

            string output = Host.Run("", "CreateDimStyle");

            // The command output is checked as text because the second run must not surface an
            // exception message.
            Assert.DoesNotContain("Exception", output);
            Assert.Single(Host.Open<TextStyleTable>(db, db.TextStyleTableId));
            var styles = Host.Open<DimStyleTable>(db, db.DimStyleTableId);
            // A count of 7 after two runs shows the repeat run added no dimension style records.
            Assert.Equal(7, styles.Count());
            Assert.Equal(styles[DimStyleName], db.Dimstyle);
            // The number of registered applications must also stay at two after the repeat run.
            Assert.Equal(2, Host.Open<RegAppTable>(db, db.RegAppTableId).Count());
        }

        [Fact]
        public void CreateMultileaderStyleMakesThenUpdatesTheDotStyle()
        {
            Database db = Host.NewDrawing();

            // The second run finds the style and its text style there and updates them.
            string output = Host.Run("", "CreateMultileaderStyle", "CreateMultileaderStyle");

            Assert.DoesNotContain("Exception", output);
            Assert.Single(Host.Open<TextStyleTable>(db, db.TextStyleTableId));
            var styles = Host.Open<DBDictionary>(db, db.MLeaderStyleDictionaryId);
            var style = Host.Open<MLeaderStyle>(db, styles["Точка"]);
            // The arrow must reference the "_DOT" block record from the block table.
            Assert.Equal(Host.Open<BlockTable>(db, db.BlockTableId)["_DOT"], style.ArrowSymbolId);
            Assert.Equal(3.5, style.TextHeight);
            Assert.Equal("Тип А прямой", Host.Open<TextStyleTableRecord>(db, style.TextStyleId).Name);
        }

        [Fact]
        public void CreateMultilineStyleMakesTheStyleOnce()
        {
            Database db = Host.NewDrawing();

            Host.Run("", "CreateMultilineStyle", "CreateMultilineStyle");

            var styles = Host.Open<DBDictionary>(db, db.MLStyleDictionaryId);
            // Assert.Single fails if the repeat run added a second entry, and otherwise returns
            // that entry, whose Value is the style's id.
            var style = Host.Open<MlineStyle>(db, Assert.Single(styles).Value);
            Assert.Equal("Пример", style.Name);
            Assert.Equal((true, "255,0,0"), (style.Filled, style.FillColor.ToString()));
            Assert.Equal(new[] { 0.15, -0.15 }, style.Elements.Select(e => e.Offset));
        }

        [Fact]
        public void ChangePointStyleSetsModeAndSize()
        {
            Host.NewDrawing();

            Host.Run("", "ChangePointStyle");

            Assert.Equal(35, Convert.ToInt32(Application.GetSystemVariable("PDMODE")));
            // A negative PDSIZE is read by AutoCAD as a percentage of the screen size rather than
            // an absolute size.
            Assert.Equal(-10, Convert.ToDouble(Application.GetSystemVariable("PDSIZE")));
        }

        [Fact]
        public void CreateOrEditTextStyleMakesThenEditsTheSameRecord()
        {
            Database db = Host.NewDrawing();

            Host.Run("", "CreateOrEditTextStyle");
            var styles = Host.Open<TextStyleTable>(db, db.TextStyleTableId);
            var style = Host.Open<TextStyleTableRecord>(db, styles["Курсив"]);
            // Resetting XScale to 1 on the open record means that a later value of 0.8 can only
            // come from the second run editing this same record.
            style.XScale = 1;
            Host.Run("", "CreateOrEditTextStyle");

            Assert.Equal(style.ObjectId, Assert.Single(styles));
            // The angle is 15 degrees in radians, about 0.2618.
            Assert.Equal(("Times New Roman.ttf", 0.8, 15 * Math.PI / 180), (style.FileName, style.XScale, style.ObliquingAngle));
        }
    }
}
