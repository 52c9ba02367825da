// Stand-in for the CAD host's Autodesk.AutoCAD.DatabaseServices API: no registry serves it. Only what the parts
// call, plus what LIST and the tests read back. It stores what it is given; objects live in their database by id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead,
        ForWrite,
    }

    public struct ObjectId
    {
        /// <summary>
        /// Here an id is only the number the database hands out, counting up from 1, and OldIdPtr
        /// turns that number into an IntPtr; in the library the id wraps a native pointer.
        /// </summary>
        internal readonly long Value;

        internal ObjectId(long value) => Value = value;

        public static readonly ObjectId Null = new ObjectId(0);

        public IntPtr OldIdPtr => new IntPtr(Value);

        public override string ToString() => "(" + Value + ")";
    }

    /// <summary>A drawing: its objects by id, its system variables and its transactions.</summary>
    public sealed class Database
    {
        readonly SortedDictionary<long, DBObject> objects = new SortedDictionary<long, DBObject>();
        long lastId;

        /// <summary>
        /// Only these seven system variables exist here, so reading or setting any other name
        /// throws ArgumentException, while the host knows many more.
        /// </summary>
        internal readonly Dictionary<string, object> Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["TILEMODE"] = 1,
            ["LWDISPLAY"] = 0,
            ["PDMODE"] = 0,
            ["PDSIZE"] = 0.0,
            ["DIMBLK"] = "",
            ["DIMBLK1"] = "",
            ["DIMBLK2"] = "",
        };

        DimStyleTableRecord dimstyleData;

        public Database()
        {
            TransactionManager = new TransactionManager(this);
            var blocks = new BlockTable();
            BlockTableId = Add(blocks, null);
            TextStyleTableId = Add(new TextStyleTable(), null);
            DimStyleTableId = Add(new DimStyleTable(), null);
            RegAppTableId = Add(new RegAppTable(), null);
            var linetypes = new LinetypeTable();
            Add(linetypes, null);
            var namedObjects = new DBDictionary();
            Add(namedObjects, null);
            MLeaderStyleDictionaryId = namedObjects.SetAt("ACAD_MLEADERSTYLE", new DBDictionary());
            MLStyleDictionaryId = namedObjects.SetAt("ACAD_MLINESTYLE", new DBDictionary());
            TableStyleDictionaryId = namedObjects.SetAt("ACAD_TABLESTYLE", new DBDictionary());
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            ByBlockLinetype = linetypes.Add(new LinetypeTableRecord { Name = "ByBlock" });
            Celtype = linetypes.Add(new LinetypeTableRecord { Name = "ByLayer" });
            ContinuousLinetype = linetypes.Add(new LinetypeTableRecord { Name = "Continuous" });
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; }
        public ObjectId TextStyleTableId { get; }
        public ObjectId DimStyleTableId { get; }
        public ObjectId RegAppTableId { get; }
        public ObjectId MLeaderStyleDictionaryId { get; }
        public ObjectId MLStyleDictionaryId { get; }
        public ObjectId TableStyleDictionaryId { get; }
        public ObjectId ByBlockLinetype { get; }
        public ObjectId Celtype { get; }
        public ObjectId ContinuousLinetype { get; }
        public ObjectId Dimstyle { get; set; }
        public bool TileMode => Convert.ToInt32(Variables["TILEMODE"]) != 0;

        public int Pdmode
        {
            get => Convert.ToInt32(Variables["PDMODE"]);
            set => Variables["PDMODE"] = value;
        }

        public double Pdsize
        {
            get => Convert.ToDouble(Variables["PDSIZE"]);
            set => Variables["PDSIZE"] = value;
        }

        /// <summary>Copies a dimension style's values into the drawing's dimension variables.</summary>
        public void SetDimstyleData(DimStyleTableRecord style) => dimstyleData = (DimStyleTableRecord)style.Clone();

        /// <summary>
        /// Gives null until SetDimstyleData has run, and after that the same stored copy on every
        /// call, so a change to it shows in later calls; the library builds a new record from the
        /// drawing's dimension variables each time.
        /// </summary>
        public DimStyleTableRecord GetDimstyleData() => dimstyleData;

        internal IEnumerable<DBObject> Objects => objects.Values;

        /// <summary>Adds an object that no table, dictionary or block holds.</summary>
        public ObjectId AddDBObject(DBObject obj) => Add(obj, null);

        internal ObjectId Add(DBObject obj, DBObject owner)
        {
            obj.ObjectId = new ObjectId(++lastId);
            obj.Database = this;
            obj.Owner = owner;
            objects.Add(lastId, obj);
            return obj.ObjectId;
        }

        /// <summary>Takes an object back out of the drawing and out of the table or block that holds it.</summary>
        internal void Remove(DBObject obj)
        {
            obj.Owner?.RemoveEntry(obj.ObjectId);
            objects.Remove(obj.ObjectId.Value);
            obj.ObjectId = ObjectId.Null;
            obj.Database = null;
            obj.Owner = null;
        }

        internal DBObject GetObject(ObjectId id) =>
            objects.TryGetValue(id.Value, out DBObject obj) ? obj : throw new ArgumentException($"No object has the id {id}.");

        internal object GetSystemVariable(string name) =>
            Variables.TryGetValue(name, out object value) ? value : throw new ArgumentException($"Unknown system variable {name}.");

        internal void SetSystemVariable(string name, object value)
        {
            GetSystemVariable(name);
            bool arrowVariable = name.StartsWith("DIMBLK", StringComparison.OrdinalIgnoreCase);
            // A single period puts an arrow variable back to the default arrow, "".
            if (arrowVariable && ".".Equals(value))
                value = "";
            Variables[name] = value;
            // An arrow name makes the arrow's block when the drawing does not have it yet.
            if (arrowVariable && value is string arrow && arrow.Length > 0)
            {
                var blocks = (BlockTable)GetObject(BlockTableId);
                if (!blocks.Has(arrow))
                    blocks.Add(new BlockTableRecord { Name = arrow });
            }
        }
    }

    public sealed class TransactionManager
    {
        readonly Database database;
        internal readonly List<Transaction> Open = new List<Transaction>();

        internal TransactionManager(Database database) => this.database = database;

        public Transaction StartTransaction()
        {
            var tr = new Transaction(database, this);
            Open.Add(tr);
            return tr;
        }
    }

    /// <summary>
    /// Disposed without Commit, it takes back the objects added in it; a nested transaction's commit hands
    /// them to the one around it.
    /// </summary>
    public sealed class Transaction : IDisposable
    {
        readonly Database database;
        readonly TransactionManager manager;
        readonly List<DBObject> added = new List<DBObject>();
        bool ended;

        internal Transaction(Database database, TransactionManager manager)
        {
            this.database = database;
            this.manager = manager;
        }

        /// <summary>
        /// The mode is not read: every object comes back ready to change and UpgradeOpen does
        /// nothing, where the library throws when an object opened for read is changed without
        /// being upgraded.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode) => database.GetObject(id);

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (add)
                added.Add(obj);
        }

        public void Commit()
        {
            End();
            manager.Open.LastOrDefault()?.added.AddRange(added);
        }

        /// <summary>
        /// Ending without Commit only takes the added objects back out; changes made to objects
        /// that already existed stay, where the library's abort undoes them too.
        /// </summary>
        public void Dispose()
        {
            if (ended)
                return;
            End();
            for (int i = added.Count - 1; i >= 0; i--)
                database.Remove(added[i]);
        }

        void End()
        {
            ended = true;
            manager.Open.Remove(this);
        }
    }

    public abstract class DBObject
    {
        List<TypedValue> xdata = new List<TypedValue>();

        public ObjectId ObjectId { get; internal set; }
        public Database Database { get; internal set; }
        internal DBObject Owner { get; set; }

        /// <summary>
        /// The extended data, a group for each application, each group starting with its 1001 name. Setting it
        /// replaces the groups of the applications it names and keeps the others.
        /// </summary>
        public ResultBuffer XData
        {
            get => xdata.Count == 0 ? null : new ResultBuffer(xdata.ToArray());
            // Any application name is taken here, where the library throws for one not in the
            // RegAppTable; and a group holding only its 1001 name replaces the old group instead
            // of clearing that application's data as the library does.
            set
            {
                List<List<TypedValue>> groups = Groups(xdata);
                foreach (List<TypedValue> group in Groups(value))
                {
                    groups.RemoveAll(g => Equals(g[0].Value, group[0].Value));
                    groups.Add(group);
                }
                xdata = groups.SelectMany(g => g).ToList();
            }
        }

        static List<List<TypedValue>> Groups(IEnumerable<TypedValue> values)
        {
            var groups = new List<List<TypedValue>>();
            foreach (TypedValue value in values)
            {
                if (value.TypeCode == 1001 || groups.Count == 0)
                    groups.Add(new List<TypedValue>());
                groups[groups.Count - 1].Add(value);
            }
            return groups;
        }

        public void UpgradeOpen() { }

        /// <summary>A copy that is in no database.</summary>
        public virtual object Clone()
        {
            var copy = (DBObject)MemberwiseClone();
            copy.ObjectId = ObjectId.Null;
            copy.Database = null;
            copy.Owner = null;
            return copy;
        }

        internal virtual void RemoveEntry(ObjectId id) { }
    }

    /// <summary>The ids of a table or dictionary by name, looked up without regard to case.</summary>
    sealed class Entries : Dictionary<string, ObjectId>
    {
        readonly DBObject holder;

        public Entries(DBObject holder) : base(StringComparer.OrdinalIgnoreCase) => this.holder = holder;

        public ObjectId Get(string name) =>
            TryGetValue(name, out ObjectId id) ? id : throw new ArgumentException($"\"{name}\" is not in the {holder.GetType().Name}.");

        public ObjectId Add(string name, DBObject obj)
        {
            ObjectId id = holder.Database.Add(obj, holder);
            this[name] = id;
            return id;
        }

        public void RemoveId(ObjectId id) => Remove(this.First(e => e.Value.Equals(id)).Key);
    }

    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        readonly Entries records;

        protected SymbolTable() => records = new Entries(this);

        public bool Has(string name) => records.ContainsKey(name);

        public ObjectId this[string name] => records.Get(name);

        public ObjectId Add(SymbolTableRecord record) => Has(record.Name)
            ? throw new ArgumentException($"\"{record.Name}\" is already in the {GetType().Name}.")
            : records.Add(record.Name, record);

        internal override void RemoveEntry(ObjectId id) => records.RemoveId(id);

        public IEnumerator<ObjectId> GetEnumerator() => records.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public sealed class BlockTable : SymbolTable { }

    public sealed class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";

        readonly List<ObjectId> entities = new List<ObjectId>();

        public ObjectId AppendEntity(Entity entity)
        {
            ObjectId id = Database.Add(entity, this);
            entities.Add(id);
            return id;
        }

        internal override void RemoveEntry(ObjectId id) => entities.Remove(id);

        public IEnumerator<ObjectId> GetEnumerator() => entities.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct DBDictionaryEntry
    {
        internal DBDictionaryEntry(string key, ObjectId value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public ObjectId Value { get; }
    }

    /// <summary>Objects by key, looked up without regard to case.</summary>
    public sealed class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        readonly Entries entries;

        public DBDictionary() => entries = new Entries(this);

        public bool Contains(string key) => entries.ContainsKey(key);

        public ObjectId GetAt(string key) => entries.Get(key);

        public ObjectId this[string key] => entries.Get(key);

        public ObjectId SetAt(string key, DBObject value) => entries.Add(key, value);

        internal override void RemoveEntry(ObjectId id) => entries.RemoveId(id);

        public IEnumerator<DBDictionaryEntry> GetEnumerator() => entries.Select(e => new DBDictionaryEntry(e.Key, e.Value)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public short TypeCode { get; }
        public object Value { get; }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1})", TypeCode, Value);
    }

    public sealed class ResultBuffer : IEnumerable<TypedValue>
    {
        readonly TypedValue[] values;

        public ResultBuffer(params TypedValue[] values) => this.values = values;

        public IEnumerator<TypedValue> GetEnumerator() => ((IEnumerable<TypedValue>)values).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class LinetypeTable : SymbolTable { }

    public sealed class LinetypeTableRecord : SymbolTableRecord { }

    public sealed class RegAppTable : SymbolTable { }

    public sealed class RegAppTableRecord : SymbolTableRecord { }

    public sealed class ViewTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public static class SymbolUtilityServices
    {
        public static ObjectId GetBlockModelSpaceId(Database db) => ((BlockTable)db.GetObject(db.BlockTableId))[BlockTableRecord.ModelSpace];
    }

    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max)
        {
            MinPoint = min;
            MaxPoint = max;
        }

        public Point3d MinPoint { get; }
        public Point3d MaxPoint { get; }
    }

    public abstract class Entity : DBObject
    {
        public int ColorIndex { get; set; }

        /// <summary>Takes the drawing's current settings; the only one kept here is the colour, ByLayer.</summary>
        public void SetDatabaseDefaults() => ColorIndex = 256;
    }

    public sealed class Circle : Entity
    {
        public Circle(Point3d center, Vector3d normal, double radius)
        {
            Center = center;
            Normal = normal;
            Radius = radius;
        }

        public Point3d Center { get; set; }
        public Vector3d Normal { get; set; }
        public double Radius { get; set; }

        /// <summary>
        /// Normal is not read: the box lies in the plane at the centre's Z, which matches the
        /// library only for a circle whose normal is the Z axis.
        /// </summary>
        public Extents3d GeometricExtents => new Extents3d(
            new Point3d(Center.X - Radius, Center.Y - Radius, Center.Z), new Point3d(Center.X + Radius, Center.Y + Radius, Center.Z));
    }

    /// <summary>An arc in the XY plane, counterclockwise from StartAngle to EndAngle (radians).</summary>
    public sealed class Arc : Entity
    {
        public Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Normal = normal;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public Point3d Center { get; set; }
        public Vector3d Normal { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        /// <summary>Bounds the two end points and every quadrant point the arc passes.</summary>
        public Extents3d GeometricExtents
        {
            get
            {
                double end = EndAngle > StartAngle ? EndAngle : EndAngle + 2 * Math.PI;
                var angles = new List<double> { StartAngle, end };
                for (double a = Math.Ceiling(StartAngle / (Math.PI / 2)) * Math.PI / 2; a < end; a += Math.PI / 2)
                    angles.Add(a);
                var xs = angles.Select(a => Center.X + Radius * Math.Cos(a)).ToList();
                var ys = angles.Select(a => Center.Y + Radius * Math.Sin(a)).ToList();
                return new Extents3d(new Point3d(xs.Min(), ys.Min(), Center.Z), new Point3d(xs.Max(), ys.Max(), Center.Z));
            }
        }
    }

    /// <summary>What the host's PLINE command draws.</summary>
    public sealed class Polyline : Entity
    {
        internal Polyline(IEnumerable<Point3d> vertices) => Vertices = vertices.ToList();

        public IReadOnlyList<Point3d> Vertices { get; }
    }
}
