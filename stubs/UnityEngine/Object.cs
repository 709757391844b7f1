// Stand-in for the Unity engine's object model (Object, Component, Behaviour, GameObject, Transform):
// plain C# objects, run headless by the Engine/Host in Host.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags
    {
        /// <summary>
        /// Only this one flag is declared in this stub, while Unity's HideFlags has several more
        /// members.
        /// </summary>
        DontSave = 52
    }

    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Object
    {
        static int lastId;

        int instanceId = ++lastId;
        string objectName = "";
        // Set at the end of the frame in which Destroy was called (or at once by DestroyImmediate).
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value; }

        public HideFlags hideFlags { get; set; }

        // A copy of an asset that is not a GameObject or component (Instantiate of a material...).
        internal Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastId;
            copy.name = name + "(Clone)";
            return copy;
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null), yNull = ReferenceEquals(y, null);
            if (xNull && yNull)
            {
                return true;
            }
            if (yNull)
            {
                return x.destroyed;
            }
            if (xNull)
            {
                return y.destroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            // Only the short type name is used here, so a GameObject named Cube prints as "Cube
            // (GameObject)", while Unity prints the full type name with its namespace, as in "Cube
            // (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            Engine.ScheduleDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go))
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.Log("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, position, rotation);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        internal override string GetName() { return owner.name; }
        internal override void SetName(string value) { owner.name = value; }

        public Transform transform { get { return owner.transform; } }
        public GameObject gameObject { get { return owner; } }
        /// <summary>
        /// The tag is read-only on a component in this stub, while Unity's Component.tag also has a
        /// setter that changes the tag of the owning GameObject.
        /// </summary>
        public string tag { get { return owner.tag; } }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return owner.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                EnabledChanged();
            }
        }

        internal virtual void EnabledChanged()
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        // Root of a prefab asset made by Host.NewPrefab: it and its children are not in any scene.
        internal bool asset;
        internal bool keepOnLoad;
        readonly Transform tr;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            tr = new Transform();
            tr.owner = this;
            components.Add(tr);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }
        /// <summary>
        /// Any int is accepted here, unlike Unity, which only allows layers 0 to 31 and reports an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag
        /// has not been defined in the project's tag list.
        /// </summary>
        public string tag { get; set; }

        /// <summary>
        /// This is internal in the stub, while Unity exposes the same check as the public property
        /// activeInHierarchy.
        /// </summary>
        internal bool ActiveInHierarchy
        {
            get { return activeFlag && (tr.parentTransform == null || tr.parentTransform.owner.ActiveInHierarchy); }
        }

        internal bool IsAsset { get { return tr.Root.owner.asset; } }

        // In a scene (not an asset), not destroyed, and active with all its parents.
        internal bool IsRunning { get { return !destroyed && ActiveInHierarchy && !IsAsset; } }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            activeFlag = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        // This object and its children, depth first, leaving out inactive ones.
        internal T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(tr, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(Transform t, List<T> found)
        {
            if (!t.owner.ActiveInHierarchy)
            {
                return;
            }
            foreach (Component c in t.owner.components)
            {
                if (c is T x)
                {
                    found.Add(x);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                CollectInChildren(child, found);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (rc.requiredType != null && GetComponent(rc.requiredType) == null)
                {
                    AddComponent(rc.requiredType);
                }
            }
            Component c = AddComponentRaw(type);
            if (c is MonoBehaviour mb && IsRunning)
            {
                Engine.Wake(mb);
            }
            return c;
        }

        // Adds the component without running any of its messages.
        internal Component AddComponentRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
            }
            return c;
        }

        // By name, or by a path "a/b" (a leading "/" asks for a root), among the active scene objects.
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.name != parts[parts.Length - 1] || !go.IsRunning)
                {
                    continue;
                }
                Transform t = go.tr;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parentTransform;
                    match = t != null && t.owner.name == parts[i];
                }
                if (match && (!rooted || t.parentTransform == null))
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos = Vector3.zero;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        internal Transform Root
        {
            get { return parentTransform == null ? this : parentTransform.Root; }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 v = localRot.Inverse() * (inParent - localPos);
            return new Vector3(Divide(v.x, localScl.x), Divide(v.y, localScl.y), Divide(v.z, localScl.z));
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value.Normalized() : (parentTransform.rotation.Inverse() * value).Normalized(); }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value.Normalized(); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.ToEuler(); }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.ToEuler(); }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        // Setting the parent keeps the world position, rotation and scale.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (ReferenceEquals(value, parentTransform))
                {
                    return;
                }
                Vector3 worldPos = position;
                Quaternion worldRot = rotation;
                Vector3 worldScale = lossyScale;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScl = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
                Engine.Refresh(owner);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            // An index outside the child list throws the List's ArgumentOutOfRangeException in
            // this stub, while Unity throws a UnityException reporting that the child is out of
            // bounds.
            return children[index];
        }

        // A child by name, or a descendant by a path "a/b"; inactive ones too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.World ? translation : rotation * translation);
        }
    }
}
