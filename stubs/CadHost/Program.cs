// Stand-in for the CAD host application: no registry serves it. A console that opens a new drawing, loads the
// parts named on its command line, calls Initialize on their extensions, registers their [CommandMethod]
// commands, runs each command typed on standard input and quits at the end of input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace CadHost
{
    /// <summary>
    /// Runs as a console host: it makes a drawing, loads the parts named in args, dispatches each
    /// typed line to a registered command until input ends, then calls Terminate on each extension;
    /// its LIST dumps every object of the active drawing by reflection, unlike AutoCAD's LIST,
    /// which prompts for objects to list.
    /// </summary>
    public static class Program
    {
        static readonly Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        static readonly List<IExtensionApplication> extensions = new List<IExtensionApplication>();
        static readonly HashSet<string> unlisted = new HashSet<string> { "ObjectId", "Database", "Name", "AcadObject" };

        public static void Main(string[] args)
        {
            NewDrawing();
            foreach (string path in args)
                Load(path);
            while (true)
            {
                Console.Write("\nCommand: ");
                string line = Console.ReadLine();
                if (line == null)
                    break;
                Execute(line.Trim());
            }
            Console.WriteLine();
            foreach (IExtensionApplication extension in extensions)
                extension.Terminate();
        }

        public static Document NewDrawing() => Application.DocumentManager.MdiActiveDocument = new Document();

        /// <summary>Loads a part, calls Initialize on each of its extensions and registers its commands by global name.</summary>
        public static void Load(string path)
        {
            Assembly part = Assembly.LoadFrom(Path.GetFullPath(path));
            foreach (Type type in part.GetTypes())
            {
                if (typeof(IExtensionApplication).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    var extension = (IExtensionApplication)Activator.CreateInstance(type);
                    extensions.Add(extension);
                    extension.Initialize();
                }
                foreach (MethodInfo method in type.GetMethods())
                    foreach (CommandMethodAttribute command in method.GetCustomAttributes<CommandMethodAttribute>())
                        commands[command.GlobalName] = method;
            }
        }

        /// <summary>Runs one typed command; an exception out of it is printed.</summary>
        public static void Execute(string name)
        {
            if (name.Length == 0)
                return;
            if (name.Equals("LIST", StringComparison.OrdinalIgnoreCase))
            {
                List();
                return;
            }
            if (!commands.TryGetValue(name, out MethodInfo method))
            {
                Console.Write($"\nUnknown command \"{name.ToUpperInvariant()}\".");
                return;
            }
            try
            {
                // Makes a new instance of the declaring class at each call, unlike AutoCAD, which
                // keeps one instance per document for a non-static command method.
                method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType), null);
            }
            catch (TargetInvocationException ex)
            {
                Console.Write($"\n{ex.InnerException.GetType().Name}: {ex.InnerException.Message}");
            }
        }

        /// <summary>Prints each object of the drawing with its properties, then the current view and the system variables.</summary>
        static void List()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Dictionary<ObjectId, string> keys = doc.Database.Objects.OfType<DBDictionary>().SelectMany(d => d).ToDictionary(e => e.Value, e => e.Key);
            foreach (DBObject obj in doc.Database.Objects)
            {
                Console.Write($"\n{obj.GetType().Name} {obj.ObjectId} {obj.GetType().GetProperty("Name")?.GetValue(obj) ?? keys.GetValueOrDefault(obj.ObjectId)}");
                foreach (PropertyInfo property in Properties(obj))
                {
                    object value = property.GetValue(obj);
                    if (value == null)
                        continue;
                    Console.Write($"\n  {property.Name}: ");
                    if (value is IDictionary entries)
                        foreach (DictionaryEntry entry in entries)
                            Console.Write($"\n    {entry.Key}: {Format(entry.Value)}");
                    else if (value is Array cells && cells.Rank == 2)
                        for (int row = 0; row < cells.GetLength(0); row++)
                            Console.Write($"\n    {row}: " + string.Join(" | ", Enumerable.Range(0, cells.GetLength(1)).Select(column => Format(cells.GetValue(row, column)))));
                    else
                        Console.Write(Format(value));
                }
            }
            Console.Write($"\nView: {Format(doc.Editor.GetCurrentView())}");
            foreach (KeyValuePair<string, object> variable in doc.Database.Variables.OrderBy(v => v.Key))
                Console.Write($"\n{variable.Key} = {Format(variable.Value)}");
        }

        static IEnumerable<PropertyInfo> Properties(object obj) =>
            obj.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && !unlisted.Contains(p.Name));

        static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return "";
                case string text:
                    return text;
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                case IDictionary entries:
                    return "{" + string.Join("; ", entries.Keys.Cast<object>().Select(key => $"{Format(key)}: {Format(entries[key])}")) + "}";
                case IEnumerable items:
                    return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
            }
            Type declaring = value.GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType;
            if (declaring != typeof(object) && declaring != typeof(ValueType))
                return value.ToString();
            return "{" + string.Join(", ", Properties(value).Select(p => $"{p.Name}={Format(p.GetValue(value))}")) + "}";
        }
    }
}
