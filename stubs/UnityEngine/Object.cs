// Stand-in for the Unity engine's object model: objects, game objects, components, transforms and
// MonoBehaviour messages. Copies, activation and destruction follow Unity's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// Drops min and max, unlike Unity's RangeAttribute, which keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public class Object
    {
        string m_Name;
        public HideFlags hideFlags;
        internal bool m_Destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }

        /// <summary>
        /// Only this bool conversion sees destruction: the stub defines no == operator, so obj ==
        /// null stays false for a destroyed object, while Unity's overloaded == reports it equal to
        /// null.
        /// </summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;

        public override string ToString() => string.Format("{0} ({1})", name, GetType().FullName);

        public static T Instantiate<T>(T original) where T : Object => (T)Copies.Make(original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = copy is GameObject go ? go.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj) Host.s_ToDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            // A component passed here takes its whole game object with it, unlike Unity, where
            // DestroyImmediate on a component removes only that component.
            if (obj is Component c) obj = c.gameObject;
            if (obj is GameObject go) go.DestroyNow();
            else obj.m_Destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Host.s_Objects.Add(this);
            // A UI Graphic's object gets a RectTransform, as in Unity.
            bool rect = components.Any(t => t == typeof(RectTransform) || typeof(UI.Graphic).IsAssignableFrom(t));
            AttachComponent(rect ? new RectTransform() : new Transform());
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            if (!Host.s_Loading && activeInHierarchy && c is MonoBehaviour mb) mb.Activate();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was == activeInHierarchy || Host.s_Loading) return;
            foreach (MonoBehaviour mb in BehavioursInChildren())
            {
                if (value) mb.Activate();
                else if (mb.m_Awake) mb.Send("OnDisable");
            }
        }

        internal IEnumerable<MonoBehaviour> BehavioursInChildren()
        {
            foreach (Component c in m_Components.ToList())
                if (c is MonoBehaviour mb) yield return mb;
            foreach (Transform child in transform.m_Children.ToList())
                if (child.gameObject.m_Active)
                    foreach (MonoBehaviour mb in child.gameObject.BehavioursInChildren()) yield return mb;
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour mb in m_Components.OfType<MonoBehaviour>().ToList())
                received |= mb.Send(methodName, value);
            // Logs at info level, while Unity reports a missing receiver as an error.
            if (!received) Debug.Log(string.Format("SendMessage {0} has no receiver!", methodName));
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                GameObject root = Host.s_Objects.FirstOrDefault(o => o.transform.parent == null && o.name == path.Substring(0, slash) && o.activeInHierarchy);
                Transform t = root == null ? null : root.transform.Find(path.Substring(slash + 1));
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            return Host.s_Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        internal void DestroyNow()
        {
            if (m_Destroyed) return;
            if (activeInHierarchy)
                foreach (MonoBehaviour mb in BehavioursInChildren())
                    if (mb.m_Awake) mb.Send("OnDisable");
            foreach (Transform child in transform.m_Children.ToList()) child.gameObject.DestroyNow();
            transform.SetParent(null, false);
            m_Destroyed = true;
            // No OnDestroy message is sent to the behaviours, unlike Unity, which calls OnDestroy
            // on destroyed objects whose Awake ran.
            foreach (Component c in m_Components) c.m_Destroyed = true;
            Host.s_Objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public void SendMessage(string methodName, object value = null) => m_GameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it sends no OnEnable or OnDisable, and Activate sends OnEnable
        /// whatever its value, unlike Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool m_Awake, m_Started;

        public static void print(object message) => Debug.Log(message);

        internal void Activate()
        {
            if (!m_Awake)
            {
                m_Awake = true;
                Host.s_Behaviours.Add(this);
                Send("Awake");
            }
            Send("OnEnable");
        }

        internal bool Send(string method, object arg = null)
        {
            var key = (GetType(), method);
            if (!s_Methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                s_Methods[key] = m;
            }
            if (m == null) return false;
            try
            {
                m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
            return true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public IEnumerator GetEnumerator() => m_Children.ToList().GetEnumerator();

        public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
            return m_Parent == null ? inParent : m_Parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            Vector3 r = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(r.x / localScale.x, r.y / localScale.y, r.z / localScale.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_Parent?.m_Children.Remove(this);
            m_Parent = newParent;
            newParent?.m_Children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
        }

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta, anchoredPosition, anchorMin, anchorMax;
    }

    // Makes the copies that Instantiate returns: the whole hierarchy, fresh components with their
    // serialized fields copied, references into the hierarchy pointing at the copies.
    static class Copies
    {
        internal static Object Make(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component from)
                    CopyFields(from, (Component)pair.Value, map);
            // The clone's root is always made active, unlike Unity, where instantiating an
            // inactive object gives an inactive clone; children keep their copied state.
            copy.m_Active = true;
            if (!Host.s_Loading)
                foreach (MonoBehaviour mb in copy.BehavioursInChildren()) mb.Activate();
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            string name = parent == null ? source.name + "(Clone)" : source.name;
            Transform st = source.transform;
            var go = st is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            map[source] = go;
            go.m_Active = source.m_Active;
            go.tag = source.tag;
            map[st] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in source.m_Components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.m_Children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // The walk stops before Behaviour, so enabled is never copied and a copy's stays true,
            // unlike Unity, which clones it.
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                    // Values are assigned as they are, so a list, array or serializable class
                    // instance is shared by original and copy, unlike Unity, which clones
                    // serialized collections and classes.
                    f.SetValue(to, v);
                }
        }
    }
}
