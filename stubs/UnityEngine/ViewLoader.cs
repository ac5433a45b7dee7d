// Part of the stand-in for the Unity engine: reads a view (the text form of a prefab) into a GameObject tree kept
// outside the scene. One node a line, two spaces of indent a level: `Name [inactive] #Tag: Component, Component`.
// A view that holds any UI node (a UI component or RectTransform) is a UI view: all its nodes get a RectTransform.
// A component may set fields or properties as the engine's inspector does: `Comp{field=value; other=/path}`, where a value that starts
// with '/' names a node by its path from the root ('/' alone is the root) and gives that node, or its component of the
// field's type; a Vector2 or Vector3 value is written x,y or x,y,z.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class ViewLoader
    {
        static Dictionary<string, Type> s_Types;
        static int s_AssemblyCount;

        // Parses a view; source names the file in error messages. Throws FormatException on a bad line.
        public static GameObject Parse(string text, string source)
        {
            if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
            string[] lines = text.Split('\n');
            List<GameObject> stack = new List<GameObject>();
            List<KeyValuePair<Component, string>> pending = new List<KeyValuePair<Component, string>>();
            GameObject root = null;
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].TrimEnd('\r', ' ', '\t');
                if (line.Length == 0 || line[0] == '#') continue;
                int spaces = 0;
                while (spaces < line.Length && line[spaces] == ' ') spaces++;
                if (spaces % 2 != 0) throw Error(source, n, "indent is not a multiple of two spaces");
                int level = spaces / 2;
                string content = line.Substring(spaces);

                string comps = "";
                int colon = content.IndexOf(':');
                if (colon >= 0)
                {
                    comps = content.Substring(colon + 1);
                    content = content.Substring(0, colon);
                }
                bool inactive = false;
                string tag = null;
                content = TakeFlags(content, ref inactive, ref tag);
                comps = TakeFlags(comps, ref inactive, ref tag);
                string name = content.Trim();

                GameObject go = new GameObject(name, false);
                if (level == 0)
                {
                    if (root != null) throw Error(source, n, "a view has one root node");
                    root = go;
                    stack.Clear();
                }
                else
                {
                    if (level > stack.Count) throw Error(source, n, "indent skips a level");
                    stack.RemoveRange(level, stack.Count - level);
                    Transform parent = stack[level - 1].m_Transform;
                    go.m_Transform.m_Parent = parent;
                    parent.m_Children.Add(go.m_Transform);
                }
                stack.Add(go);
                foreach (string c in SplitComponents(comps))
                {
                    string cn = c.Trim();
                    string fields = null;
                    int brace = cn.IndexOf('{');
                    if (brace >= 0)
                    {
                        fields = cn.Substring(brace + 1).TrimEnd('}');
                        cn = cn.Substring(0, brace).Trim();
                    }
                    if (cn.Length == 0 || cn == "Transform") continue;
                    Type t = Resolve(cn);
                    if (t == null) throw Error(source, n, "unknown component '" + cn + "'");
                    Component added = go.AddComponent(t);
                    if (fields != null) pending.Add(new KeyValuePair<Component, string>(added, fields));
                }
                go.m_ActiveSelf = !inactive;
                if (tag != null) go.m_Tag = tag;
            }
            if (root == null) throw new FormatException((source ?? "view") + ": no node");
            if (root.GetComponentsInChildren<RectTransform>(true).Length > 0)
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.m_GameObject.EnsureRectTransform();
            }
            foreach (KeyValuePair<Component, string> p in pending) SetFields(p.Key, p.Value, root, source);
            return root;
        }

        static List<string> SplitComponents(string comps)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < comps.Length; i++)
            {
                if (comps[i] == '{') depth++;
                else if (comps[i] == '}') depth--;
                else if (comps[i] == ',' && depth == 0)
                {
                    parts.Add(comps.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(comps.Substring(start));
            return parts;
        }

        static void SetFields(Component c, string fields, GameObject root, string source)
        {
            foreach (string assign in fields.Split(';'))
            {
                int eq = assign.IndexOf('=');
                if (eq < 0) continue;
                string name = assign.Substring(0, eq).Trim();
                string value = assign.Substring(eq + 1).Trim();
                FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                PropertyInfo prop = f == null ? c.GetType().GetProperty(name) : null;
                if (f == null && prop == null) throw new FormatException((source ?? "view") + ": " + c.GetType().Name + " has no field " + name);
                Type type = f != null ? f.FieldType : prop.PropertyType;
                object v;
                if (value.StartsWith("/"))
                {
                    Transform node = value == "/" ? root.m_Transform : root.m_Transform.Find(value.Substring(1));
                    if (node == null) throw new FormatException((source ?? "view") + ": no node " + value);
                    v = type == typeof(GameObject) ? (object)node.m_GameObject : node.m_GameObject.GetComponent(type);
                }
                else if (type.IsEnum)
                {
                    v = Enum.Parse(type, value);
                }
                else if (type == typeof(Vector3) || type == typeof(Vector2))
                {
                    float[] n = Array.ConvertAll(value.Split(','), x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
                    v = type == typeof(Vector3) ? (object)new Vector3(n[0], n[1], n[2]) : new Vector2(n[0], n[1]);
                }
                else
                {
                    v = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (f != null) f.SetValue(c, v);
                else prop.SetValue(c, v);
            }
        }

        static string TakeFlags(string s, ref bool inactive, ref string tag)
        {
            int i = s.IndexOf("[inactive]", StringComparison.Ordinal);
            if (i >= 0)
            {
                inactive = true;
                s = s.Remove(i, "[inactive]".Length);
            }
            int h = s.IndexOf(" #", StringComparison.Ordinal);
            if (h >= 0)
            {
                int start = h + 2, end = start;
                while (end < s.Length && !char.IsWhiteSpace(s[end]) && s[end] != ',') end++;
                tag = s.Substring(start, end - start);
                s = s.Remove(h, end - h);
            }
            return s;
        }

        static FormatException Error(string source, int lineIndex, string what)
        {
            return new FormatException((source ?? "view") + " line " + (lineIndex + 1) + ": " + what);
        }

        // A component type by simple or full name: engine types first, then types of any loaded assembly.
        internal static Type Resolve(string name)
        {
            Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
            if (s_Types == null || asms.Length != s_AssemblyCount || !s_Types.ContainsKey(name))
            {
                if (s_Types != null && asms.Length == s_AssemblyCount) return null;
                Dictionary<string, Type> types = new Dictionary<string, Type>();
                Assembly engine = typeof(Component).Assembly;
                foreach (Assembly a in asms)
                {
                    if (a != engine && !References(a, "UnityEngine")) continue;
                    Type[] all;
                    try { all = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { all = e.Types; }
                    foreach (Type t in all)
                    {
                        if (t == null || t.IsAbstract || t.IsGenericTypeDefinition || !typeof(Component).IsAssignableFrom(t)) continue;
                        if (!types.TryGetValue(t.Name, out Type old) || (old.Assembly != engine && t.Assembly == engine)) types[t.Name] = t;
                        if (t.FullName != null) types[t.FullName] = t;
                    }
                }
                s_Types = types;
                s_AssemblyCount = asms.Length;
            }
            return s_Types.TryGetValue(name, out Type found) ? found : null;
        }

        static bool References(Assembly a, string name)
        {
            foreach (AssemblyName r in a.GetReferencedAssemblies())
            {
                if (r.Name == name) return true;
            }
            return false;
        }
    }
}
