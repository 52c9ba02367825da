/*
 * Registers a command that creates or updates a dimension style and the text style it uses, makes
 * it current, and adds child styles derived from it, all in one transaction on the active drawing.
 * The text style is set up first because the dimension style stores its ObjectId. Arrow blocks
 * come from a helper that sets an arrow system variable so AutoCAD loads the block definition,
 * then reads its id from the block table inside a nested transaction. No change is saved unless
 * the outer transaction commits at the end.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using cad = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Zalterio.CAD.Samples.Styles
{
	/// <summary>
	/// Создание размерного стиля.
	/// </summary>
	public class DimStyleSample
	{
		/// <summary>
		/// Процедура создает размерный стиль.
		/// </summary>		
		[CommandMethod("CreateDimStyle")]
		public void CreateDimStyle()
		{
			Document doc = cad.DocumentManager.MdiActiveDocument;
			if (doc == null)
				return;
			Editor ed = doc.Editor;
			Database db = doc.Database;
			using (Transaction tr = db.TransactionManager.StartTransaction())
			{
				// Создаем текстовый стиль, который будем использовать
				TextStyleTable tst = (TextStyleTable)tr.GetObject(db.TextStyleTableId, OpenMode.ForWrite);
				// A style that is already there is opened and updated; only a new one is added.
				TextStyleTableRecord tstr = tst.Has("Тип А прямой") ?
					(TextStyleTableRecord)tr.GetObject(tst["Тип А прямой"], OpenMode.ForWrite) : new TextStyleTableRecord();
				tstr.Name = "Тип А прямой"; // Null не обрабатывается
				// Далее определяем свойства стиля
				// Имя файла шрифта
				tstr.FileName = "Arial.ttf";
				tstr.XScale = 0.75;
				// A new record has no Database until it is added, while one opened from the table
				// already has one, so this check adds only newly built styles.
				// AddNewlyCreatedDBObject then hands the new object to the transaction.
				if (tstr.Database == null)
				{
					tst.Add(tstr);
					tr.AddNewlyCreatedDBObject(tstr, true);
				}

				DimStyleTable dst = (DimStyleTable)tr.GetObject(db.DimStyleTableId, OpenMode.ForWrite);
				DimStyleTableRecord record = dst.Has("Основной без допусков") ?
					(DimStyleTableRecord)tr.GetObject(dst["Основной без допусков"], OpenMode.ForWrite) : new DimStyleTableRecord();
				record.Name = "Основной без допусков";

				ObjectId byBlockLinetype = db.ByBlockLinetype;
				// Colour index 256 with ByLayer means the dimension line takes its layer's colour.
				// The same colour object is reused for the extension lines.
				Color color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
				record.Dimclrd = color;
				record.Dimltype = byBlockLinetype;
				record.Dimlwd = LineWeight.ByLineWeightDefault;
				record.Dimdle = 2;
				record.Dimdli = 7;
				record.Dimsd1 = false;
				record.Dimsd2 = false;

				record.Dimclre = color;
				record.Dimltex1 = byBlockLinetype;
				record.Dimltex2 = byBlockLinetype;
				record.Dimlwe = LineWeight.ByLineWeightDefault;
				record.Dimse1 = false;
				record.Dimse2 = false;
				record.Dimexe = 2.0;
				record.Dimexo = 0;

				record.DimfxlenOn = false;
				record.Dimfxlen = 1;

				BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
				ObjectId dotArrowId = GetArrowObjectId_dim("DIMBLK1", "_DOT");
				ObjectId closedArrowId = GetArrowObjectId_dim("DIMBLK2", "_CLOSED");
				// Each call loads the named arrow block into the drawing when needed. The oblique
				// block is fetched through DIMBLK2 and used for both ends.
				ObjectId obliqueArrowId = GetArrowObjectId_dim("DIMBLK2", "_Oblique");

				record.Dimsah = true;
				record.Dimblk1 = obliqueArrowId;
				record.Dimblk2 = obliqueArrowId;
				record.Dimldrblk = ObjectId.Null;
				record.Dimasz = 3.0;
				// A negative Dimcen draws centre lines instead of a centre mark, here of size 2.
				record.Dimcen = -2.0;
				RegAppTable rat = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
				string appName = "cad_DSTYLE_DIMBREAK";
				// Xdata can only be attached under a registered application name, so the name is
				// added to the RegApp table first. The read-opened table is upgraded to write only
				// when that is needed.
				if (!rat.Has(appName))
				{
					rat.UpgradeOpen();
					RegAppTableRecord ratr = new RegAppTableRecord();
					ratr.Name = appName;
					rat.Add(ratr);
					tr.AddNewlyCreatedDBObject(ratr, true);
				}
				// Group code 1001 names the application, 1070 holds a 16-bit integer and 1040 a
				// real.
				TypedValue[] typedValueArray = new TypedValue[3];
				typedValueArray[0] = new TypedValue(1001, appName);
				typedValueArray[1] = new TypedValue(1070, 391);
				typedValueArray[2] = new TypedValue(1040, 0.0);
				ResultBuffer resultBuffer = new ResultBuffer(typedValueArray);
				record.XData = resultBuffer;
				record.Dimarcsym = 1;
				// The jog angle is in radians: 0.785398… is π/4, that is 45 degrees.
				record.Dimjogang = 0.78539816339744828;

				appName = "cad_DSTYLE_DIMJAG";
				if (!rat.Has(appName))
				{
					rat.UpgradeOpen();
					RegAppTableRecord ratr = new RegAppTableRecord();
					ratr.Name = appName;
					rat.Add(ratr);
					tr.AddNewlyCreatedDBObject(ratr, true);
				}
				typedValueArray = new TypedValue[3];
				typedValueArray[0] = new TypedValue(1001, appName);
				typedValueArray[1] = new TypedValue(1070, 388);
				typedValueArray[2] = new TypedValue(1040, 1.4995);
				resultBuffer = new ResultBuffer(typedValueArray);
				record.XData = resultBuffer;

				record.Dimtxsty = tstr.ObjectId;
				record.Dimclrt = Color.FromColorIndex(ColorMethod.ByAci, 210);
				record.Dimtfill = 0;
				record.Dimtfillclr = Color.FromColorIndex(ColorMethod.ByAci, 256);
				record.Dimtxt = 3.5;
				record.Dimfrac = 2;

				record.Dimtad = 1;
				record.Dimjust = 0;
				record.Dimtxtdirection = true;
				// The gap is 1; a negative Dimgap would draw a box around the dimension text.
				record.Dimgap = 1;
				record.Dimtih = false;
				record.Dimtoh = false;
				record.Dimtix = false;
				record.Dimatfit = 3;
				record.Dimsoxd = false;
				record.Dimtmove = 1;
				record.Annotative = AnnotativeStates.NotApplicable;
				record.Dimscale = 1.0;
				record.Dimupt = false;
				record.Dimtofl = false;
				record.Dimlunit = 2;
				record.Dimtfac = 0.5;
				record.Dimdec = 0;
				record.Dimfrac = 0;
				// The comma as separator shows decimals as 3,5.
				record.Dimdsep = ',';
				record.Dimrnd = 0;
				record.Dimpost = "<>";
				record.Dimlfac = 1;

				// The absolute value is kept; a negative factor would apply only inside paper space.
				record.Dimlfac = System.Math.Abs(record.Dimlfac);
				record.Dimzin = 8;
				record.Dimaunit = 1;
				record.Dimadec = 4;
				record.Dimazin = 2;

				record.Dimalt = false;
				record.Dimaltu = 2;
				record.Dimaltd = 0;
				record.Dimaltf = 25.4;
				record.Dimaltrnd = 0;
				record.Dimapost = "<>";
				record.Dimaltz = 0;
				// With Dimpost set to "<>", which does not end in \X, this leaves it unchanged;
				// "<> mm\X" would become "<> mm".
				record.Dimpost = (!record.Dimpost.EndsWith("\\X") ? record.Dimpost : record.Dimpost.Substring(0, record.Dimpost.Length - "\\X".Length));
				record.Dimtol = false;
				record.Dimlim = false;
				record.Dimtdec = 0;
				record.Dimtp = 1;
				record.Dimtm = 0;
				record.Dimtfac = 0.5;
				record.Dimtolj = 1;
				record.Dimtzin = 8;
				record.Dimalttd = 0;
				record.Dimalttz = 0;

				// The record must be in the table before its ObjectId can be made the current
				// style below.
				if (record.Database == null)
				{
					dst.Add(record);
					tr.AddNewlyCreatedDBObject(record, true);
				}
				// Makes the style current and copies its values into the database dimension
				// variables.
				db.Dimstyle = record.ObjectId;
				db.SetDimstyleData(record);

				// Each child style is named as the parent name plus a suffix, for example
				// "Основной без допусков$0". One that already exists is only opened. A missing one
				// starts as a clone of the finished parent record, so this loop has to run after
				// all the settings above.
				foreach (string suff in new string[] { "$0", "$2", "$3", "$4", "$6", "$7" })
				{
					// Добавляем в таблицу размерных стилей все нам необходимые
					string childName = (record.Name + suff);
					DimStyleTableRecord dsr;
					// Проверяем наличие в текущей таблице
					if (dst.Has(childName))
					{
						dsr = (DimStyleTableRecord)tr.GetObject(dst[childName], OpenMode.ForWrite);
					}
					else
					{
						dsr = (DimStyleTableRecord)record.Clone();
						dsr.Name = childName;
						dst.Add(dsr);
						tr.AddNewlyCreatedDBObject(dsr, true);
					}
				}
				// Without Commit the transaction aborts when disposed, and every change above is
				// rolled back.
				tr.Commit();
			}
		}

		/// <summary>
		/// Assigning the arrow name to the given system variable makes AutoCAD create the arrow
		/// block if the drawing lacks it. The old value is then restored, unless it was empty, in
		/// which case the new name stays set. The BlockTable indexer throws if the name is still
		/// missing.
		/// </summary>
		private static ObjectId GetArrowObjectId_dim(string arrow, string newArrName)
		{
			ObjectId arrowObjectId = ObjectId.Null;

			Document doc = cad.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;

			string oldArr = cad.GetSystemVariable(arrow) as string;

			cad.SetSystemVariable(arrow, newArrName);

			if (oldArr.Length != 0)
			{// Если значение не пусто
				cad.SetSystemVariable(arrow, oldArr); // возвращаем старое значение
			}
			using (Transaction transaction = db.TransactionManager.StartTransaction())
			{
				BlockTable blockTable = (BlockTable)transaction.GetObject(
					db.BlockTableId, OpenMode.ForRead);
				arrowObjectId = blockTable[newArrName];
				transaction.Commit();
			}

			return arrowObjectId;
		}
	}
}
