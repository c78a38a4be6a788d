// Stand-in for Unity's Instantiate: clones a live GameObject (children, components and their serialized
// field values, with references inside the clone remapped) or another object, like Unity's serialization copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Type[] s_InfrastructureTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(GameObject), typeof(Transform) };
        static readonly Assembly s_StubAssembly = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var map0 = new Dictionary<Object, Object>();
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map0[original] = copy;
                CopyFields(original, copy, map0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) so.OnCreated();
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component src, Component dst)>();
            GameObject clone = CloneTree(srcGo, map, pairs);
            clone.name = srcGo.name + "(Clone)";
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);

            // Place it, then wake it as Unity does after the copy is complete.
            bool active = clone.m_ActiveSelf;
            clone.m_ActiveSelf = false;
            if (parent != null) clone.transform.SetParent(parent, worldSpace);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            clone.SetActive(active);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            bool rect = src.transform is RectTransform;
            var go = new GameObject(src.name, rect ? new[] { typeof(RectTransform) } : new Type[0]);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            var st = src.transform; var dt = go.transform;
            map[st] = dt;
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform sr && dt is RectTransform dr) pairs.Add((sr, dr));
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                EngineLoop.AttachClone(go, copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in st.m_Children)
            {
                if (child.gameObject.m_Destroyed) continue;
                var cc = CloneTree(child.gameObject, map, pairs);
                SceneManagement.SceneManager.RemoveRoot(cc);
                cc.transform.m_Parent = dt;
                dt.m_Children.Add(cc.transform);
            }
            return go;
        }

        /// <summary>
        /// Like Unity's serializer, a new component or asset has its null serialized strings,
        /// arrays, lists and serializable classes filled with empty values.
        /// </summary>
        internal static void InitSerializedDefaults(object obj, int depth = 0)
        {
            if (depth > 5) return;
            foreach (var f in Fields(obj.GetType()))
            {
                if (f.DeclaringType.Assembly == s_StubAssembly || f.GetValue(obj) != null) continue;
                if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray && t.GetArrayRank() == 1 && IsCopyableType(t.GetElementType())) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsCopyableType(t.GetGenericArguments()[0])) value = Activator.CreateInstance(t);
                else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                    && ((t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly) || IsUnityEvent(t))
                    && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    value = Activator.CreateInstance(t, true);
                    if (t.Assembly != s_StubAssembly) InitSerializedDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(obj, value);
            }
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Name.StartsWith("UnityEvent")) return true;
            return false;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && !s_InfrastructureTypes.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool ShouldCopy(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == s_StubAssembly) return true;
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return typeof(Object).IsAssignableFrom(f.FieldType) || IsCopyableType(f.FieldType);
        }

        static bool IsCopyableType(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return IsCopyableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsCopyableType(t.GetGenericArguments()[0]);
            return JsonUtility.IsSerializableType(t);
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
                if (ShouldCopy(f)) f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
        }

        /// <summary>
        /// This stub returns a null as null, where Unity's serialized copy gives a null serialized
        /// string, array, list or serializable-class field an empty value. A UnityEvent comes back
        /// with no listeners at all, so listeners set in the inspector are lost too, while Unity
        /// copies those.
        /// </summary>
        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 8) return v;
            // Runtime listeners are not part of the copy.
            if (IsUnityEvent(t)) return Activator.CreateInstance(t, true);
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) list.Add(CloneValue(e, map, depth + 1));
                return list;
            }
            // The copy keeps the value's runtime type and every instance field, private and
            // [NonSerialized] ones included. Unity's serializer rebuilds the field's declared type
            // and carries over only the fields it serializes.
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != s_StubAssembly && !typeof(Delegate).IsAssignableFrom(t))
            {
                object copy;
                try { copy = Activator.CreateInstance(t, true); } catch { return v; }
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsStatic && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }
    }
}
