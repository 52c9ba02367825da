// Stand-in for the CAD host's Autodesk.AutoCAD.DatabaseServices API: no registry serves it. Only what the parts
// call, plus what LIST and the tests read back. It stores what it is given; objects live in their database by id.
using System;
using System.Collections;
using System.Collections.Generic;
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

        internal readonly Dictionary<string, object> Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["TILEMODE"] = 1,
        };

        public Database()
        {
            TransactionManager = new TransactionManager(this);
            BlockTableId = Add(new BlockTable(), null);
            ((BlockTable)GetObject(BlockTableId)).Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; }
        public bool TileMode => Convert.ToInt32(Variables["TILEMODE"]) != 0;

        internal IEnumerable<DBObject> Objects => objects.Values;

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
            Variables[name] = value;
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
        public ObjectId ObjectId { get; internal set; }
        public Database Database { get; internal set; }
        internal DBObject Owner { get; set; }

        internal virtual void RemoveEntry(ObjectId id) { }
    }

    /// <summary>Names are looked up without regard to case.</summary>
    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        readonly Dictionary<string, ObjectId> records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public bool Has(string name) => records.ContainsKey(name);

        public ObjectId this[string name] =>
            records.TryGetValue(name, out ObjectId id) ? id : throw new ArgumentException($"\"{name}\" is not in the {GetType().Name}.");

        public ObjectId Add(SymbolTableRecord record)
        {
            if (Has(record.Name))
                throw new ArgumentException($"\"{record.Name}\" is already in the {GetType().Name}.");
            ObjectId id = Database.Add(record, this);
            records.Add(record.Name, id);
            return id;
        }

        internal override void RemoveEntry(ObjectId id) => records.Remove(records.First(r => r.Value.Equals(id)).Key);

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
