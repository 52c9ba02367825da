using System;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using cad = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Zalterio.CAD.Samples.Styles
{
	/// <summary>
	/// Создание и изменение стиля текста.
	/// </summary>
	public static class TextStyleSample
	{
		private const string ns = "Samples";

		/// <summary>
		/// Процедура создает новый стиль или изменяет существующий с именем Курсив.
		/// </summary>	
		[ CommandMethod ( ns, "CreateOrEditTextStyle", CommandFlags.Modal ) ]
		public static void CreateOrEditTextStyle ( )
		{
			Document doc = cad.DocumentManager.MdiActiveDocument;
			if ( doc == null )
				return;
			using ( doc.LockDocument ( ) )
			{
				// Calling the helper directly, without the lock, is only valid where the caller
				// already holds the document.
				CreateOrEditTextStyle ( doc.Database );
			}
		}

		private static void CreateOrEditTextStyle ( Database db )
		{
			if ( db == null )
				throw new System.ArgumentNullException ( "db" );
			using ( Transaction tr = db.TransactionManager.StartTransaction ( ) )
			{
				// Get the text style table
				TextStyleTable tst = ( TextStyleTable ) tr.GetObject ( db.TextStyleTableId, OpenMode.ForWrite );
				string textStyleName = "Курсив";
				TextStyleTableRecord textStyleTableRecord = null;
				// A new record has no database yet; that is later used to decide whether it still
				// has to be added to the table.
				if ( !tst.Has ( textStyleName ) )
				{
					textStyleTableRecord = new TextStyleTableRecord ( );
				}
				else
				{
					textStyleTableRecord = tr.GetObject ( tst [ textStyleName ], OpenMode.ForWrite ) as TextStyleTableRecord;
				}
				string fontName = @"Times New Roman.ttf";
				string fontStyle = string.Empty;
				FillTextStyle ( textStyleTableRecord,
							  textStyleName,
							  fontName,
							  fontStyle,
							  AnnotativeStates.False,
							  0,
							  0.8,
							  15,
							  false,
							  false,
							  false,
							  false );
				// Only a new record has no owning database; a record that already exists is only
				// changed.
				if ( textStyleTableRecord.Database == null )
				{// В таблицу СущТабЗаписей может быть помещен только
					// объект, остутсвующий в другой СущТабЗаписей
					tst.Add ( textStyleTableRecord );
					tr.AddNewlyCreatedDBObject ( textStyleTableRecord, true );
				}
				tr.Commit ( );
			}
		}

		private static void FillTextStyle ( TextStyleTableRecord rec,
			string styleName,
			string fontName,
			string fontStyle,
			AnnotativeStates annotativeStatus,
			double textHeight,
			double widthFactor,
			double obliquingAngle,
			bool setPaperOrientation,
			bool upsideDown,
			bool backwards,
			bool vertical )
		{
			// Check the parameters
			if ( rec == null )
				throw new System.ArgumentNullException ( "rec" );
			if ( styleName == null )
				throw new System.ArgumentNullException ( "styleName" );
			if ( fontName == null )
				throw new System.ArgumentNullException ( "fontName" );
			if ( fontStyle == null )
				throw new System.ArgumentNullException ( "fontStyle" );
			if ( styleName.Trim ( ) == string.Empty )
				throw new System.ArgumentException ( "styleName" );
			if ( fontName.Trim ( ) == string.Empty )
				throw new System.ArgumentException ( "fontName" );
			// An empty font style is allowed and means no big font; only a string made of spaces
			// alone is rejected.
			if ( fontStyle.Length > 0 && fontStyle.Trim ( ) == string.Empty )
				throw new System.ArgumentException ( "fontStyle" );
			// Basic styling...
			rec.Name = styleName;
			rec.Annotative = annotativeStatus;
			rec.FileName = fontName;
			rec.XScale = widthFactor;
			// Angles need to be in radians
			rec.ObliquingAngle = obliquingAngle * System.Math.PI / 180;
			rec.SetPaperOrientation ( setPaperOrientation );
			// Set the bigfont, if there is one - needed for dwg/shx fonts
			rec.BigFontFileName = fontStyle;
			// Reset all the flags, which are generally 8 bits (0 - 255)
			rec.FlagBits = 0;
			// upsidedown = 0000 0010 (0 or 2)
			rec.FlagBits += ( byte ) ( upsideDown ? 2 : 0 );
			// backwards = 0000 0100 (0 or 4)
			rec.FlagBits += ( byte ) ( backwards ? 4 : 0 );
			// TextSize = 0 means we don't have a fixed height
			rec.TextSize = textHeight;
			// Set vertical - this fails with non-vertical fonts
			rec.IsVertical = vertical;
		}
	}
}
