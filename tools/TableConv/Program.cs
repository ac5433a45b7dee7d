// Table converter: turns the readable table sources into the table data the game ships.
//
// Input:  tools/tables/<TableName>.tsv — first row = field names of the row class, then one row per
//         line, cells separated by TAB. An empty cell leaves the field at its default (0 / null).
//         Enum fields take the member name or its number; floats use '.' as decimal point.
// Output: Resources/Table/<TableName>.bytes           (read in local-resource mode)
//         StreamingAssets/res/table__<tablename>.ab    (the bundle: the same bytes)
// Format: the protobuf-net serialisation of a List<Row> (the rows as repeated field 1), which is
//         what TableManager reads back with Serializer.Deserialize<List<Row>>.
// The row class of a table is found through the manager whose TableName() returns <TableName>.
//
// Run from anywhere inside the repository:  dotnet run --project tools/TableConv
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using ProtoBuf.Meta;

static class Program
{
    static int Main()
    {
        string root = Directory.GetCurrentDirectory();
        while (!File.Exists(Path.Combine(root, "Assembly-CSharp.csproj")))
        {
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        }

        Dictionary<string, Type> rowTypes = new Dictionary<string, Type>();
        foreach (Type type in typeof(ITableItem).Assembly.GetTypes())
        {
            Type baseType = type.BaseType;
            while (baseType != null && !(baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(TableManager<,>)))
            {
                baseType = baseType.BaseType;
            }
            if (baseType == null || type.IsAbstract || type.ContainsGenericParameters)
            {
                continue;
            }
            ITableManager manager = (ITableManager)Activator.CreateInstance(type);
            rowTypes[manager.TableName()] = baseType.GetGenericArguments()[0];
        }

        Directory.CreateDirectory(Path.Combine(root, "Resources", "Table"));
        Directory.CreateDirectory(Path.Combine(root, "StreamingAssets", "res"));
        foreach (string path in Directory.GetFiles(Path.Combine(root, "tools", "tables"), "*.tsv"))
        {
            string name = Path.GetFileNameWithoutExtension(path);
            Type rowType;
            if (!rowTypes.TryGetValue(name, out rowType))
            {
                Console.Error.WriteLine(name + ": no manager has this TableName()");
                return 1;
            }
            IList rows = ReadRows(path, rowType);
            byte[] bytes;
            using (MemoryStream stream = new MemoryStream())
            {
                RuntimeTypeModel.Default.Serialize(stream, rows);
                bytes = stream.ToArray();
            }
            File.WriteAllBytes(Path.Combine(root, "Resources", "Table", name + ".bytes"), bytes);
            File.WriteAllBytes(Path.Combine(root, "StreamingAssets", "res", "table__" + name.ToLowerInvariant() + ".ab"), bytes);
            Console.WriteLine(name + ": " + rows.Count + " rows, " + bytes.Length + " bytes");
        }
        return 0;
    }

    static IList ReadRows(string path, Type rowType)
    {
        IList rows = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(rowType));
        string[] lines = File.ReadAllText(path).Split('\n');
        string[] header = lines[0].TrimEnd('\r').Split('\t');
        FieldInfo[] fields = new FieldInfo[header.Length];
        for (int i = 0; i < header.Length; i++)
        {
            fields[i] = rowType.GetField(header[i], BindingFlags.Public | BindingFlags.Instance);
            if (fields[i] == null)
            {
                throw new InvalidDataException(path + ": " + rowType.Name + " has no field " + header[i]);
            }
        }
        for (int n = 1; n < lines.Length; n++)
        {
            string line = lines[n].TrimEnd('\r');
            if (line.Length == 0)
            {
                continue;
            }
            string[] cells = line.Split('\t');
            object row = Activator.CreateInstance(rowType);
            for (int i = 0; i < cells.Length && i < fields.Length; i++)
            {
                if (cells[i].Length > 0)
                {
                    fields[i].SetValue(row, Parse(cells[i], fields[i].FieldType));
                }
            }
            rows.Add(row);
        }
        return rows;
    }

    static object Parse(string cell, Type type)
    {
        if (type == typeof(string))
        {
            return cell;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, cell);
        }
        return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
    }
}
