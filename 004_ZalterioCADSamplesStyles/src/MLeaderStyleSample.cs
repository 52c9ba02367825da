using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using cad = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Zalterio.CAD.Samples.Styles
{
	/// <summary>
	/// Создает мультивыноску.
	/// </summary>
	public class MLeaderStyleSample
	{
		/// <summary>
		/// Создание стиля мультивыноски.
		/// </summary>
		[CommandMethod("CreateMultileaderStyle")]
		public void CreatingMleaderStyle()
		{
			Document doc = cad.DocumentManager.MdiActiveDocument;
			if (doc == null)
				return;
			Editor ed = doc.Editor;
			Database db = doc.Database;
			using (Transaction tr = db.TransactionManager.StartTransaction())
			{
				DBDictionary mlStyleDictionary =
									tr.GetObject(db.MLeaderStyleDictionaryId,
										OpenMode.ForRead) as DBDictionary;

				MLeaderStyle adskMLeaderStyle;
				// An existing "Точка" style is opened for write and changed rather than replaced.
				if (mlStyleDictionary.Contains("Точка"))
					adskMLeaderStyle = (MLeaderStyle)tr.GetObject(mlStyleDictionary["Точка"], OpenMode.ForWrite);
				else
				{
					adskMLeaderStyle = new MLeaderStyle();
					// PostMLeaderStyleToDb adds the style to the dictionary itself; the
					// transaction still has to be told about the new object.
					ObjectId idMLeaderStyle = adskMLeaderStyle.PostMLeaderStyleToDb(db, "Точка");
					tr.AddNewlyCreatedDBObject(adskMLeaderStyle, true);
				}
				
					// тип линии выноски: один сегмент
					adskMLeaderStyle.LeaderLineType = LeaderType.StraightLeader;
					// цвет линии выноски
					adskMLeaderStyle.LeaderLineColor =
							Color.FromColorIndex(ColorMethod.ByLayer, 256);
					// тип линии выноски: линии для сегментов выноски заданы - байблок
					adskMLeaderStyle.LeaderLineTypeId = db.ByBlockLinetype;
					// вес линии выноски
					adskMLeaderStyle.LeaderLineWeight = LineWeight.LineWeight025;

					// Если нет стрелки-точки, то создаем
					BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
					// Setting DIMBLK to "_DOT" creates the dot block when it is not there, so the
					// indexer below can return it.
					if (!bt.Has(@"_DOT"))
					{
						// The user's arrow is put back afterwards; a single period is the default arrow.
						string oldArr = cad.GetSystemVariable("DIMBLK") as string;
						cad.SetSystemVariable("DIMBLK", "_DOT");
						cad.SetSystemVariable("DIMBLK", oldArr.Length != 0 ? oldArr : ".");
					}

					ObjectId arrowId = bt["_DOT"];
					// задаем параметры стрелки выноски
					// точка для указателя выноски
					adskMLeaderStyle.ArrowSymbolId = arrowId;
					// размер стрелки выноски
					adskMLeaderStyle.ArrowSize = 1;
					// размер разрыва выноски при добавлении разрыва в линию выноске
					adskMLeaderStyle.BreakSize = 2;

					// кол-во точек выноски: 2 (один сегмент)
					adskMLeaderStyle.MaxLeaderSegmentsPoints = 2;
					// первый сегмент: угол не фиксирован
					adskMLeaderStyle.FirstSegmentAngleConstraint = AngleConstraint.DegreesAny;
					// второй сегмент: угол не фиксирован
					adskMLeaderStyle.SecondSegmentAngleConstraint = AngleConstraint.DegreesAny;

					// NotApplicable keeps the style from being annotative, so Scale alone sets its
					// size.
					adskMLeaderStyle.Annotative = AnnotativeStates.NotApplicable;
					// масштаб стиля мультивыноски
					adskMLeaderStyle.Scale = 1;

					// тип содержимого выноски: текст
					adskMLeaderStyle.ContentType = ContentType.MTextContent;

					// Text

					// Создаем текстовый стиль, который будем использовать
					TextStyleTable tst = (TextStyleTable)tr.GetObject(db.TextStyleTableId, OpenMode.ForWrite);
					// A text style that is already there is opened and updated; only a new one is added.
					TextStyleTableRecord tstr = tst.Has(@"Тип А прямой") ?
						(TextStyleTableRecord)tr.GetObject(tst[@"Тип А прямой"], OpenMode.ForWrite) : new TextStyleTableRecord();
					tstr.Name = @"Тип А прямой"; // Null не обрабатывается

					// Далее определяем свойства стиля
					// Имя файла шрифта
					tstr.FileName = "Arial.ttf";
					tstr.XScale = 0.75;
					if (tstr.Database == null)
					{
						tst.Add(tstr);
						tr.AddNewlyCreatedDBObject(tstr, true);
					}

					// Начало задания свойств содержимого многолинейного текста
					MText mTextObj = new MText();
					// SetDatabaseDefaults needs the working database to be this drawing, or the
					// default text takes values from another one.
					mTextObj.SetDatabaseDefaults();

					// текстовый стиль по умолчанию для многострочного текста
					mTextObj.TextStyleId = tstr.ObjectId;
					// контентом является многострочный текст
					mTextObj.Contents = string.Empty;
					adskMLeaderStyle.DefaultMText = mTextObj;
					// конец задания свойств содержимого многолинейного текста
					// многострочный текст: текстовый стиль
					adskMLeaderStyle.TextStyleId = tstr.ObjectId;
					// направление текста выноски: горизонтально
					adskMLeaderStyle.TextAngleType = TextAngleType.HorizontalAngle;
					// цвет текста выноски
					adskMLeaderStyle.TextColor =
									Color.FromColorIndex(ColorMethod.ByBlock, 256);
					// высота текста выноски
					adskMLeaderStyle.TextHeight = 3.5;

					// текст не выравнивается всегда по левой стороне
					adskMLeaderStyle.TextAlignAlwaysLeft = false;

					// рамка См. свойство EnableFrameText
					// выключаем отображение текста вручную в рамке
					adskMLeaderStyle.EnableFrameText = false;

					// свойство: примыкание содержимого в виде многострочного текста:
					// по низу верхней строки текста
					adskMLeaderStyle.TextAttachmentType =
										TextAttachmentType.AttachmentBottomOfTop;

					// Вертикальное выравнивание Текста относительно выноски
					// 
					// примыкание текста, расположенного слева
					// от конца направляющей линии выноски (горизонтальной базовой линии)
					adskMLeaderStyle.SetTextAttachmentType(
						TextAttachmentType.AttachmentBottomOfBottom,
						LeaderDirectionType.LeftLeader);

					// примыкание текста, расположенного справа
					// от конца направляющей линии выноски (горизонтальной базовой линии)
					adskMLeaderStyle.SetTextAttachmentType(
						TextAttachmentType.AttachmentBottomOfBottom,
						LeaderDirectionType.RightLeader);

					// Горизонтальное выравнивание Текста относительно выноски
					// 
					// горизонтальный разрыв между горизонтальной базовой линией
					// и текстом: 1
					adskMLeaderStyle.LandingGap = 1.0;

					// направление присоединения текста: горизонтальное
					adskMLeaderStyle.TextAttachmentDirection =
							TextAttachmentDirection.AttachmentHorizontal;

					// Called again after the attachment direction is set, so the left and right
					// attachment stays bottom-of-bottom under the horizontal direction.
					adskMLeaderStyle.SetTextAttachmentType(
						TextAttachmentType.AttachmentBottomOfBottom,
						LeaderDirectionType.LeftLeader);

					adskMLeaderStyle.SetTextAttachmentType(
						TextAttachmentType.AttachmentBottomOfBottom,
						LeaderDirectionType.RightLeader);

					// полка выноски не продлевается до текста
					adskMLeaderStyle.ExtendLeaderToText = false;
					// конец задания свойств содержимого мультивыноски: текст

				tr.Commit();
			}
		}
	}
}
