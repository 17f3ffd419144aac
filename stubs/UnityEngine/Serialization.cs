// Stand-in for Unity's serialization: which fields Unity serializes, JsonUtility over those
// fields, and Object.Instantiate, which clones serialized fields and points references inside the
// clone at the clone's own parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
            ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(t => t.Name == name);

        internal static bool IsStandIn(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>Public or [SerializeField] instance fields of serializable types, base classes first.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(Fields))
                {
                    // Compiler-generated fields are skipped even when marked SerializeField, so an
                    // auto-property with [field: SerializeField] is neither saved nor cloned here,
                    // while Unity serializes its backing field.
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute))) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (IsSerializable(f.FieldType)) yield return f;
                }
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
            return t.IsSerializable || (t.IsValueType && IsStandIn(t)) || typeof(Events.UnityEventBase).IsAssignableFrom(t);
        }

        internal static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        internal static object NewObject(Type t) =>
            t.IsValueType ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);

        internal static IList NewList(Type listType, int count)
        {
            if (listType.IsArray) return Array.CreateInstance(listType.GetElementType(), count);
            var list = (IList)Activator.CreateInstance(listType);
            var elem = ElementType(listType);
            for (int i = 0; i < count; i++) list.Add(elem.IsValueType ? Activator.CreateInstance(elem) : null);
            return list;
        }
    }

    public static class JsonUtility
    {
        internal static readonly Type[] AssetTypes = { typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(Material), typeof(AudioClip) };

        /// <summary>A reference written by name: art and sound give a blank placeholder of that
        /// name; the scene loader adds the host's prefabs.</summary>
        internal static Func<Type, string, Object> ResolveName = Blank;

        internal static Object Blank(Type type, string name)
        {
            if (!AssetTypes.Any(a => a.IsAssignableFrom(type))) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            using var doc = JsonDocument.Parse(json);
            return Read(doc.RootElement, type, null);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var doc = JsonDocument.Parse(json);
            Overwrite(doc.RootElement, objectToOverwrite);
        }

        internal static void Overwrite(JsonElement e, object target)
        {
            var fields = Serialization.SerializedFields(target.GetType()).ToDictionary(f => f.Name);
            foreach (var p in e.EnumerateObject())
                if (fields.TryGetValue(p.Name, out var f)) f.SetValue(target, Read(p.Value, f.FieldType, f.GetValue(target)));
        }

        static object Read(JsonElement e, Type t, object existing)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt32());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t))
            {
                // A JSON string for an object reference is resolved by name through ResolveName;
                // Unity's JsonUtility has no lookup of references by name.
                if (e.ValueKind == JsonValueKind.String) return ResolveName(t, e.GetString());
                // A ScriptableObject is created and filled from nested JSON here; Unity's
                // JsonUtility never creates one this way, and its FromJson throws for a
                // ScriptableObject or MonoBehaviour type.
                if (typeof(ScriptableObject).IsAssignableFrom(t))
                {
                    var so = ScriptableObject.CreateInstance(t);
                    Overwrite(e, so);
                    return so;
                }
                return existing;
            }
            var elem = Serialization.ElementType(t);
            if (elem != null)
            {
                var items = e.EnumerateArray().ToList();
                var list = Serialization.NewList(t, items.Count);
                for (int i = 0; i < items.Count; i++) list[i] = Read(items[i], elem, null);
                return list;
            }
            var obj = existing ?? Serialization.NewObject(t);
            Overwrite(e, obj);
            return obj;
        }

        public static string ToJson(object obj)
        {
            var sb = new StringBuilder();
            Write(sb, obj, obj.GetType());
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object v, Type t)
        {
            if (v == null) { sb.Append(t == typeof(string) ? "\"\"" : typeof(Object).IsAssignableFrom(t) ? "{\"instanceID\":0}" : "null"); return; }
            switch (v)
            {
                case string s: sb.Append(JsonSerializer.Serialize(s)); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); return;
                case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); return;
                case Enum en: sb.Append(Convert.ToInt32(en)); return;
                case Object o: sb.Append("{\"instanceID\":").Append(o.GetInstanceID()).Append('}'); return;
            }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            var elem = Serialization.ElementType(t);
            if (elem != null)
            {
                sb.Append('[');
                bool first = true;
                foreach (var item in (IEnumerable)v) { if (!first) sb.Append(','); first = false; Write(sb, item, elem); }
                sb.Append(']');
                return;
            }
            sb.Append('{');
            bool firstField = true;
            foreach (var f in Serialization.SerializedFields(t))
            {
                if (!firstField) sb.Append(',');
                firstField = false;
                sb.Append('"').Append(f.Name).Append("\":");
                Write(sb, f.GetValue(v), f.FieldType);
            }
            sb.Append('}');
        }
    }

    internal static class Cloner
    {
        const BindingFlags AllFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original)
        {
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                map[so] = copy;
                CopyFields(so, copy, map);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var pairs = new List<(Component, Component)>();
            bool assets = Engine.CreatingAssets;
            Engine.CreatingAssets = false;
            var clone = CloneTree(srcGo, map, pairs);
            Engine.CreatingAssets = assets;
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            clone.name = srcGo.name + "(Clone)";
            if (clone.activeInHierarchy) Engine.ActivationChanged(clone, true);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.SetActiveSilently(src.activeSelf);
            if (src.transform is RectTransform srt)
            {
                go.AddComponent(typeof(RectTransform));
                ((RectTransform)go.transform).sizeDelta = srt.sizeDelta;
            }
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src] = go; map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.parentTransform = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            var type = src.GetType();
            IEnumerable<FieldInfo> fields = Serialization.IsStandIn(type) ? AllStandInFields(type) : Serialization.SerializedFields(type);
            foreach (var f in fields) f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        static IEnumerable<FieldInfo> AllStandInFields(Type type)
        {
            for (var t = type; t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(AllFields))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && f.DeclaringType != typeof(MonoBehaviour)) yield return f;
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                // The clone gets a new, empty event, so listeners set in the inspector are lost;
                // Unity's Instantiate copies an event's persistent listeners along with the other
                // serialized fields.
                case Events.UnityEventBase ev: return Activator.CreateInstance(ev.GetType());
                case Delegate _: return null;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (v is IList list && Serialization.ElementType(t) != null)
            {
                var copy = Serialization.NewList(t, list.Count);
                for (int i = 0; i < list.Count; i++) copy[i] = Copy(list[i], map);
                return copy;
            }
            if (!t.IsSerializable && !t.IsValueType) return v;
            var obj = Serialization.NewObject(t);
            // Nested plain objects and structs get every field their own type declares, private
            // and non-serialized ones too, whereas Unity copies only serialized fields.
            foreach (var f in t.GetFields(AllFields)) f.SetValue(obj, Copy(f.GetValue(v), map));
            return obj;
        }
    }
}
