// Stand-in for Unity's prefab assets: reads a view file (Assets/Resources/<path>.prefab) into a GameObject tree.
//   # comment
//   <path> : <Component> ...                  a node ("." is the root) with its components
//   <path> : <Component>.<member> = <value>   a serialized field or property
// A value is a number, true/false, numbers for a vector or colour, an enum name, #<path> (that node or its
// component of the member's type), @<resource path> (another view or art), or text to the end of the line.
// A list or array member gets one element per line. "GameObject.active = false" makes a node inactive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        static Dictionary<string, List<Type>> s_Types;

        internal static GameObject Load(string file, string rootName)
        {
            var root = new GameObject(rootName, true) { m_Asset = true };
            var nodes = new Dictionary<string, GameObject> { ["."] = root };
            var assignments = new List<(string path, string member, string value, int line)>();
            string[] lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                int sep = line.IndexOf(" : ", StringComparison.Ordinal);
                if (sep < 0) throw new FormatException($"{file}:{i + 1}: expected '<path> : ...'");
                string path = line.Substring(0, sep).Trim();
                string rest = line.Substring(sep + 3).Trim();
                GameObject node = Node(nodes, path);
                int eq = rest.IndexOf(" =", StringComparison.Ordinal);
                if (eq > 0 && rest.Substring(0, eq).Contains('.'))
                {
                    assignments.Add((path, rest.Substring(0, eq).Trim(), rest.Substring(eq + 2).Trim(), i + 1));
                    continue;
                }
                foreach (var name in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    Type t = FindType(name, file, i + 1);
                    // A component named again on the same node is skipped here, so a node gets one
                    // of each exact type, whereas a Unity prefab can hold two components of one
                    // type.
                    if (node.GetComponent(t)?.GetType() != t) node.AddComponent(t);
                }
            }
            // A list the view gives replaces the one the field starts with, as in a Unity prefab.
            var listed = new HashSet<(object, string)>();
            foreach (var a in assignments)
            {
                GameObject node = nodes[a.path];
                int dot = a.member.LastIndexOf('.');
                string typeName = a.member.Substring(0, dot), memberName = a.member.Substring(dot + 1);
                if (typeName == "GameObject")
                {
                    if (memberName == "active") node.m_ActiveSelf = bool.Parse(a.value);
                    continue;
                }
                Type t = FindType(typeName, file, a.line);
                object target = node.GetComponent(t) ?? throw new FormatException($"{file}:{a.line}: no {typeName} on {a.path}");
                Set(target, memberName, a.value, nodes, file, a.line, listed.Add((target, memberName)));
            }
            return root;
        }

        static GameObject Node(Dictionary<string, GameObject> nodes, string path)
        {
            if (nodes.TryGetValue(path, out var go)) return go;
            int slash = path.LastIndexOf('/');
            GameObject parent = slash < 0 ? nodes["."] : Node(nodes, path.Substring(0, slash));
            go = new GameObject(path.Substring(slash + 1), true);
            if (parent.transform is RectTransform) go.AddComponent<RectTransform>();
            go.transform.SetParentRaw(parent.transform);
            return nodes[path] = go;
        }

        static Type FindType(string name, string file, int line)
        {
            if (s_Types == null)
            {
                s_Types = new Dictionary<string, List<Type>>();
                Assembly engine = typeof(Component).Assembly;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Components live in the engine's assembly and in those built on it.
                    if (asm != engine && !Array.Exists(asm.GetReferencedAssemblies(), a => a.FullName == engine.FullName)) continue;
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    foreach (var t in types)
                    {
                        if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
                        foreach (var key in new[] { t.Name, t.FullName.Replace('+', '.') })
                        {
                            if (!s_Types.TryGetValue(key, out var l)) s_Types[key] = l = new List<Type>();
                            if (!l.Contains(t)) l.Add(t);
                        }
                    }
                }
            }
            if (!s_Types.TryGetValue(name, out var list)) throw new FormatException($"{file}:{line}: no component type {name}");
            if (list.Count > 1) throw new FormatException($"{file}:{line}: {name} is ambiguous; write its full name");
            return list[0];
        }

        static void Set(object target, string name, string text, Dictionary<string, GameObject> nodes, string file, int line, bool first)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    f.SetValue(target, Convert(f.FieldType, first ? null : f.GetValue(target), text, nodes, file, line));
                    return;
                }
                // Unlike a Unity prefab, which stores only serialized fields, this also sets a
                // writable property through its setter, so the setter's side effects run while the
                // view loads.
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(p.PropertyType, p.CanRead && !first ? p.GetValue(target) : null, text, nodes, file, line));
                    return;
                }
            }
            throw new FormatException($"{file}:{line}: {target.GetType().Name} has no member {name}");
        }

        static object Convert(Type type, object current, string text, Dictionary<string, GameObject> nodes, string file, int line)
        {
            if (type.IsArray)
            {
                var old = (Array)current ?? Array.CreateInstance(type.GetElementType(), 0);
                var a = Array.CreateInstance(type.GetElementType(), old.Length + 1);
                Array.Copy(old, a, old.Length);
                a.SetValue(Convert(type.GetElementType(), null, text, nodes, file, line), old.Length);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)current ?? (IList)Activator.CreateInstance(type);
                l.Add(Convert(type.GetGenericArguments()[0], null, text, nodes, file, line));
                return l;
            }
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type.IsPrimitive) return System.Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            float[] n = null;
            if (type.IsValueType) n = text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
            if (typeof(Object).IsAssignableFrom(type) && (text.StartsWith("#") || text.StartsWith("@")))
            {
                GameObject go;
                if (text[0] == '#')
                {
                    if (!nodes.TryGetValue(text.Substring(1), out go)) throw new FormatException($"{file}:{line}: no node {text}");
                }
                else
                {
                    if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) return Resources.Load(text.Substring(1), type);
                    go = Resources.Load<GameObject>(text.Substring(1)) ?? throw new FormatException($"{file}:{line}: no view {text}");
                }
                if (type == typeof(GameObject)) return go;
                return go.GetComponent(type) ?? throw new FormatException($"{file}:{line}: {text} has no {type.Name}");
            }
            throw new FormatException($"{file}:{line}: cannot read '{text}' as {type.Name}");
        }
    }
}
