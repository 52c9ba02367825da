// Stand-in for the CAD host's Autodesk.AutoCAD.DatabaseServices API, continued: the text, dimension, multileader
// and multiline styles. No registry serves it. Only what the parts call; each style stores what it is given.
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum AnnotativeStates
    {
        NotApplicable,
        True,
        False,
    }

    public enum LineWeight
    {
        ByLineWeightDefault = -3,
        LineWeight018 = 18,
        LineWeight025 = 25,
        LineWeight050 = 50,
    }

    public sealed class TextStyleTable : SymbolTable { }

    public sealed class TextStyleTableRecord : SymbolTableRecord
    {
        public string FileName { get; set; }
        public string BigFontFileName { get; set; }
        public double XScale { get; set; }
        public double ObliquingAngle { get; set; }
        public double TextSize { get; set; }
        public bool IsVertical { get; set; }
        public byte FlagBits { get; set; }
        public AnnotativeStates Annotative { get; set; }
        public bool PaperOrientation { get; private set; }

        public void SetPaperOrientation(bool value) => PaperOrientation = value;
    }

    public sealed class DimStyleTable : SymbolTable { }

    /// <summary>A dimension style: each Dim* property is the dimension variable of that name.</summary>
    public sealed class DimStyleTableRecord : SymbolTableRecord
    {
        public Color Dimclrd { get; set; }
        public ObjectId Dimltype { get; set; }
        public LineWeight Dimlwd { get; set; }
        public double Dimdle { get; set; }
        public double Dimdli { get; set; }
        public bool Dimsd1 { get; set; }
        public bool Dimsd2 { get; set; }
        public Color Dimclre { get; set; }
        public ObjectId Dimltex1 { get; set; }
        public ObjectId Dimltex2 { get; set; }
        public LineWeight Dimlwe { get; set; }
        public bool Dimse1 { get; set; }
        public bool Dimse2 { get; set; }
        public double Dimexe { get; set; }
        public double Dimexo { get; set; }
        public bool DimfxlenOn { get; set; }
        public double Dimfxlen { get; set; }
        public bool Dimsah { get; set; }
        public ObjectId Dimblk1 { get; set; }
        public ObjectId Dimblk2 { get; set; }
        public ObjectId Dimldrblk { get; set; }
        public double Dimasz { get; set; }
        public double Dimcen { get; set; }
        public int Dimarcsym { get; set; }
        public double Dimjogang { get; set; }
        public ObjectId Dimtxsty { get; set; }
        public Color Dimclrt { get; set; }
        public int Dimtfill { get; set; }
        public Color Dimtfillclr { get; set; }
        public double Dimtxt { get; set; }
        public int Dimfrac { get; set; }
        public int Dimtad { get; set; }
        public int Dimjust { get; set; }
        public bool Dimtxtdirection { get; set; }
        public double Dimgap { get; set; }
        public bool Dimtih { get; set; }
        public bool Dimtoh { get; set; }
        public bool Dimtix { get; set; }
        public int Dimatfit { get; set; }
        public bool Dimsoxd { get; set; }
        public int Dimtmove { get; set; }
        public AnnotativeStates Annotative { get; set; }
        public double Dimscale { get; set; }
        public bool Dimupt { get; set; }
        public bool Dimtofl { get; set; }
        public int Dimlunit { get; set; }
        public double Dimtfac { get; set; }
        public int Dimdec { get; set; }
        public char Dimdsep { get; set; }
        public double Dimrnd { get; set; }
        public string Dimpost { get; set; }
        public double Dimlfac { get; set; }
        public int Dimzin { get; set; }
        public int Dimaunit { get; set; }
        public int Dimadec { get; set; }
        public int Dimazin { get; set; }
        public bool Dimalt { get; set; }
        public int Dimaltu { get; set; }
        public int Dimaltd { get; set; }
        public double Dimaltf { get; set; }
        public double Dimaltrnd { get; set; }
        public string Dimapost { get; set; }
        public int Dimaltz { get; set; }
        public bool Dimtol { get; set; }
        public bool Dimlim { get; set; }
        public int Dimtdec { get; set; }
        public double Dimtp { get; set; }
        public double Dimtm { get; set; }
        public int Dimtolj { get; set; }
        public int Dimtzin { get; set; }
        public int Dimalttd { get; set; }
        public int Dimalttz { get; set; }
    }

    public enum LeaderType
    {
        StraightLeader,
    }

    public enum AngleConstraint
    {
        DegreesAny,
    }

    public enum ContentType
    {
        MTextContent,
    }

    public enum TextAngleType
    {
        HorizontalAngle,
    }

    public enum TextAttachmentType
    {
        AttachmentBottomOfTop,
        AttachmentBottomOfBottom,
    }

    public enum LeaderDirectionType
    {
        LeftLeader,
        RightLeader,
    }

    public enum TextAttachmentDirection
    {
        AttachmentHorizontal,
    }

    public sealed class MText : Entity
    {
        public ObjectId TextStyleId { get; set; }
        public string Contents { get; set; }
    }

    public sealed class MLeaderStyle : DBObject
    {
        public string Name { get; set; }
        public LeaderType LeaderLineType { get; set; }
        public Color LeaderLineColor { get; set; }
        public ObjectId LeaderLineTypeId { get; set; }
        public LineWeight LeaderLineWeight { get; set; }
        public ObjectId ArrowSymbolId { get; set; }
        public double ArrowSize { get; set; }
        public double BreakSize { get; set; }
        public int MaxLeaderSegmentsPoints { get; set; }
        public AngleConstraint FirstSegmentAngleConstraint { get; set; }
        public AngleConstraint SecondSegmentAngleConstraint { get; set; }
        public AnnotativeStates Annotative { get; set; }
        public double Scale { get; set; }
        public ContentType ContentType { get; set; }
        public MText DefaultMText { get; set; }
        public ObjectId TextStyleId { get; set; }
        public TextAngleType TextAngleType { get; set; }
        public Color TextColor { get; set; }
        public double TextHeight { get; set; }
        public bool TextAlignAlwaysLeft { get; set; }
        public bool EnableFrameText { get; set; }
        public TextAttachmentType TextAttachmentType { get; set; }
        /// <summary>The attachment of text on the left and on the right of the landing.</summary>
        public Dictionary<LeaderDirectionType, TextAttachmentType> TextAttachmentTypes { get; } = new Dictionary<LeaderDirectionType, TextAttachmentType>();
        public double LandingGap { get; set; }
        public TextAttachmentDirection TextAttachmentDirection { get; set; }
        public bool ExtendLeaderToText { get; set; }

        /// <summary>
        /// The stub files the attachment by direction in TextAttachmentTypes, which the library's
        /// class does not expose; there it is read back with GetTextAttachmentType.
        /// </summary>
        public void SetTextAttachmentType(TextAttachmentType type, LeaderDirectionType direction) => TextAttachmentTypes[direction] = type;

        /// <summary>Adds the style to the drawing's multileader style dictionary under its name.</summary>
        public ObjectId PostMLeaderStyleToDb(Database db, string name)
        {
            Name = name;
            return ((DBDictionary)db.GetObject(db.MLeaderStyleDictionaryId)).SetAt(name, this);
        }
    }

    public sealed class MlineStyleElement
    {
        public MlineStyleElement(double offset, Color color, ObjectId linetype)
        {
            Offset = offset;
            Color = color;
            LinetypeId = linetype;
        }

        public double Offset { get; }
        public Color Color { get; }
        public ObjectId LinetypeId { get; }
    }

    public sealed class MlineStyleElementCollection : List<MlineStyleElement>
    {
        public void Add(MlineStyleElement element, bool checkIfNew) => Add(element);
    }

    public sealed class MlineStyle : DBObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool StartSquareCap { get; set; }
        public bool StartRoundCap { get; set; }
        public bool StartInnerArcs { get; set; }
        public double StartAngle { get; set; }
        public bool EndSquareCap { get; set; }
        public bool EndRoundCap { get; set; }
        public bool EndInnerArcs { get; set; }
        public double EndAngle { get; set; }
        public bool Filled { get; set; }
        public Color FillColor { get; set; }
        public bool ShowMiters { get; set; }
        public MlineStyleElementCollection Elements { get; } = new MlineStyleElementCollection();
    }
}
