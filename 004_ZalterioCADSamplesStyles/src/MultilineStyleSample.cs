using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using cad = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Zalterio.CAD.Samples.Styles
{
	/// <summary>
	/// Стиль мультилинии.
	/// </summary>
	public class MultilineStyleSample
	{
		/// <summary>
		/// Создание и использование стиля мультилинии.
		/// </summary>
		[CommandMethod("CreateMultilineStyle")]
		public void createmlinestyle()
		{
			Document doc = cad.DocumentManager.MdiActiveDocument;
			if (doc == null)
				return;
			Editor ed = doc.Editor;
			Database db = doc.Database;

			// The lock is needed when the command runs outside a normal document context, such as
			// from a modeless window.
			using (doc.LockDocument())
			{
				using (Transaction tr = db.TransactionManager.StartTransaction())
				{
					DBDictionary mlStyleDictionary = (DBDictionary)tr.GetObject(db.MLStyleDictionaryId, OpenMode.ForWrite);
					const string mlStyleName = "Пример";

					// проверка на наличие стиля с именем — mlStyle
					if (!mlStyleDictionary.Contains(mlStyleName))
					{
						// создается новый стиль
						MlineStyle mlineStyle = new MlineStyle();
						mlineStyle.Name = mlStyleName;
						mlineStyle.Description = "Некоторое описание";

						//// добавление его в таблицу стилей
						mlStyleDictionary.SetAt(mlStyleName, mlineStyle);
						tr.AddNewlyCreatedDBObject(mlineStyle, true);
						// задание уголов для концов – 90 градусов
						double mlineCap = 90;
						// перевод в радианы
						double mlineCapRad = mlineCap * System.Math.PI / 180d;

						// начальные точки мультилинии в виде отрезка
						mlineStyle.StartSquareCap = true;
						// начальные точки мультилинии в виде дуги
						mlineStyle.StartRoundCap = true;
						// внутренние дуги в начале
						mlineStyle.StartInnerArcs = true;
						// начальный угол
						mlineStyle.StartAngle = mlineCapRad;

						// конечные точки мультилинии в виде отрезка
						mlineStyle.EndSquareCap = true;
						// конечные точки мультилинии в виде дуги
						mlineStyle.EndRoundCap = true;
						// внутренние дуги в конце
						mlineStyle.EndInnerArcs = true;
						// конечный угол
						mlineStyle.EndAngle = mlineCapRad;

						// цвет фона
						Color mlineFillColor = Color.FromRgb(255, 0, 0);

						// включение фонового цвета
						mlineStyle.Filled = true;
						// доавление цвета фона — красный
						mlineStyle.FillColor = mlineFillColor;

						// отображение стыков
						mlineStyle.ShowMiters = true;

						//// задание первой линии
						//// сдвиг по отношению к основной – +0.15
						MlineStyleElement el = new MlineStyleElement(0.15, mlineFillColor, db.Celtype);

						// Offsets +0.15 and -0.15 put the two lines 0.30 apart, on both sides of
						// the centre line.
						mlineStyle.Elements.Add(el, true);

						//// задание второй линии
						//// сдвиг по отношению к основной – -0.15
						el = new MlineStyleElement(-0.15, mlineFillColor, db.Celtype);

						mlineStyle.Elements.Add(el, false);
					}
					tr.Commit();
				}
			}
		}
	}
}
