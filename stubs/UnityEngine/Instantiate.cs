// Stand-in for the Unity engine's Instantiate: copies a GameObject tree and the serialized state of
// its components, with references into the original tree pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // Nesting limit for plain serializable classes, as the engine has one.
        const int MaxDepth = 10;

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original.CloneAsset();
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            root.transform.localPos = position ?? source.transform.position;
            root.transform.localRot = rotation.HasValue ? rotation.Value.Normalized() : source.transform.rotation;
            foreach (KeyValuePair<object, object> pair in map)
            {
                Component from = pair.Key as Component;
                if (from != null && !(from is Transform))
                {
                    CopyComponent(from, (Component)pair.Value, map);
                }
            }
            Engine.Refresh(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeFlag = source.activeFlag;
            go.hideFlags = source.hideFlags;
            map[source] = go;
            map[source.transform] = go.transform;
            Transform t = go.transform;
            t.localPos = source.transform.localPos;
            t.localRot = source.transform.localRot;
            t.localScl = source.transform.localScl;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = go.AddComponentRaw(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, t, map);
            }
            return go;
        }

        static void CopyComponent(Component from, Component to, Dictionary<object, object> map)
        {
            Behaviour b = from as Behaviour;
            if (b != null)
            {
                ((Behaviour)to).enabledFlag = b.enabledFlag;
            }
            if (from is MonoBehaviour)
            {
                // Script: its serialized fields.
                for (Type t = from.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    CopyFields(t, from, to, map, 0);
                }
                return;
            }
            // Engine component: its values, with references remapped; runtime state starts afresh.
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || ft.IsArray)
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                    }
                }
            }
        }

        static void CopyFields(Type t, object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (IsSerialized(f))
                {
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
            {
                return false;
            }
            Type t = f.FieldType;
            Type element = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0]
                : null;
            if (element != null)
            {
                return !element.IsArray && !(element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>))
                    && IsSerializableType(element);
            }
            return IsSerializableType(t);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine")
            {
                return true;
            }
            if (t.IsInterface || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)
                || (t.Namespace != null && t.Namespace.StartsWith("System")))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null value stays null here, which differs from Unity for plain serializable
            // classes: Unity's serializer never keeps such a field null and gives the clone a new
            // default instance. A null reference to a UnityEngine.Object stays null in both.
            if (value == null)
            {
                return null;
            }
            Object obj = value as Object;
            if (obj != null)
            {
                object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string))
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth));
                }
                return list;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            object instance = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            {
                CopyFields(bt, value, instance, map, depth + 1);
            }
            return instance;
        }
    }
}
