// Stand-in for UnityEngine's object model: Object, ScriptableObject, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform. It keeps the live objects of the scene, calls Awake, OnEnable,
// OnDisable, OnDestroy and Update on behaviours the way the engine does, and clones objects for Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = string.Empty;

        internal bool Destroyed { get; set; }

        public static implicit operator bool(Object p_object) => p_object is { Destroyed: false };

        public override string ToString() => name;

        /// <summary>
        /// Unity delays destruction until after the current frame's Update loop and calls OnDisable
        /// and OnDestroy on a destroyed component; this stub destroys at once and only flags a lone
        /// component, with no callbacks.
        /// </summary>
        public static void Destroy(Object p_object)
        {
            if (p_object is GameObject gameObject)
                gameObject.DestroyTree();
            else if (p_object is Component component)
                component.Destroyed = true;
            else if (p_object != null)
                p_object.Destroyed = true;
        }

        /// <summary>
        /// Clones the object with its children and components; references inside the clone to
        /// objects of the original hierarchy point at their clones, as in the engine.
        /// </summary>
        public static T Instantiate<T>(T p_original, Transform p_parent) where T : Object
        {
            GameObject source = p_original as GameObject ?? (p_original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            // Unity names the clone after the original with "(Clone)" appended; CloneTree here
            // keeps the original name.
            GameObject clone = source.CloneTree(map);
            foreach (Component component in map.Values.OfType<Component>())
                component.RemapReferences(map);
            clone.transform.SetParent(p_parent);
            if (clone.activeInHierarchy)
                clone.RunActivation(true);
            return (T)map[p_original];
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> Live = new();

        private readonly List<Component> _components = new();
        private bool _activeSelf = true;

        public GameObject(string p_name = "GameObject", params Type[] p_components)
        {
            name = p_name;
            transform = p_components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            _components.Add(transform);
            Live.Add(this);
            foreach (Type type in p_components.Where(x => x != typeof(RectTransform)))
                AddComponent(type);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type p_type)
        {
            foreach (RequireComponent require in p_type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type required in require.Types.Where(x => x != null && GetComponent(x) == null))
                    AddComponent(required);

            var component = (Component)Activator.CreateInstance(p_type);
            component.gameObject = this;
            _components.Add(component);
            if (activeInHierarchy)
                component.Activate(true);
            return component;
        }

        public T GetComponent<T>() => _components.Where(x => !x.Destroyed).OfType<T>().FirstOrDefault();

        public Component GetComponent(Type p_type) => _components.FirstOrDefault(x => !x.Destroyed && p_type.IsInstanceOfType(x));

        internal IEnumerable<Component> Components => _components.Where(x => !x.Destroyed);

        public void SetActive(bool p_value)
        {
            if (_activeSelf == p_value)
                return;

            bool wasActive = activeInHierarchy;
            _activeSelf = p_value;
            if (wasActive != activeInHierarchy)
                RunActivation(p_value);
        }

        /// <summary>
        /// Runs Awake/OnEnable (or OnDisable) on this object and on the children that follow its
        /// activity in the hierarchy.
        /// </summary>
        internal void RunActivation(bool p_active)
        {
            foreach (Component component in Components.ToArray())
                component.Activate(p_active);
            foreach (Transform child in transform.Children.ToArray())
            {
                if (child.gameObject._activeSelf)
                    child.gameObject.RunActivation(p_active);
            }
        }

        internal void DestroyTree()
        {
            if (Destroyed)
                return;
            if (activeInHierarchy)
                RunActivation(false);
            foreach (Transform child in transform.Children.ToArray())
                child.gameObject.DestroyTree();
            foreach (Component component in _components)
            {
                // Unity calls OnDestroy only on objects that have been active; this stub calls it
                // on every component, awoken or not.
                component.Call("OnDestroy");
                component.Destroyed = true;
            }
            transform.SetParent(null);
            Destroyed = true;
            Live.Remove(this);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> p_map)
        {
            var clone = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            clone._activeSelf = _activeSelf;
            p_map[this] = clone;
            p_map[transform] = clone.transform;
            transform.CopyTo(clone.transform);
            foreach (Component component in Components.Where(x => x != transform))
            {
                Component copy = component.CloneFor(clone);
                clone._components.Add(copy);
                p_map[component] = copy;
            }
            foreach (Transform child in transform.Children)
                child.gameObject.CloneTree(p_map).transform.SetParent(clone.transform);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool p_includeInactive = false) => GetComponentsInChildren<T>(p_includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool p_includeInactive = false)
        {
            var found = new List<T>();
            Collect(gameObject, found, p_includeInactive);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject p_gameObject, List<T> p_found, bool p_includeInactive)
        {
            if (!p_includeInactive && !p_gameObject.activeSelf)
                return;
            p_found.AddRange(p_gameObject.Components.OfType<T>());
            foreach (Transform child in p_gameObject.transform.Children)
                Collect(child.gameObject, p_found, p_includeInactive);
        }

        internal virtual void Activate(bool p_active) { }

        internal void Call(string p_method)
        {
            for (Type type = GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(p_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }

        internal Component CloneFor(GameObject p_owner)
        {
            // MemberwiseClone copies every field, private unserialized ones included, and shares
            // lists and arrays by reference; Unity's Instantiate copies only serialized data,
            // deep-copies serialized collections, and leaves other fields as a freshly constructed
            // instance sets them.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = p_owner;
            if (copy is Behaviour behaviour)
                behaviour.Awoken = false;
            return copy;
        }

        /// <summary>
        /// Points the clone's fields at the clones of the original hierarchy's objects and gives it
        /// its own events, since the engine serializes neither listeners nor C# events.
        /// </summary>
        internal void RemapReferences(Dictionary<Object, Object> p_map)
        {
            for (Type type = GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(this);
                    if (value is Object target && p_map.TryGetValue(target, out Object clone))
                        field.SetValue(this, clone);
                    else if (value is UnityEventBase || value is Delegate)
                        field.SetValue(this, value is Delegate ? null : Activator.CreateInstance(value.GetType()));
                }
            }
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        internal bool Awoken { get; set; }

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (gameObject.activeInHierarchy)
                    Call(value ? "OnEnable" : "OnDisable");
            }
        }

        internal override void Activate(bool p_active)
        {
            if (p_active && !Awoken)
            {
                Awoken = true;
                Call("Awake");
            }
            if (_enabled)
                Call(p_active ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        private readonly List<Transform> _children = new();

        public Transform parent { get; private set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount => _children.Count;

        internal IReadOnlyList<Transform> Children => _children;

        public Transform GetChild(int p_index) => _children[p_index];

        /// <summary>
        /// Unity also orders root objects within the scene, so a root's index can be nonzero and
        /// SetSiblingIndex moves roots; this stub gives 0 for a root and ignores SetSiblingIndex on
        /// it.
        /// </summary>
        public int GetSiblingIndex() => parent?._children.IndexOf(this) ?? 0;

        public void SetSiblingIndex(int p_index)
        {
            if (parent == null)
                return;
            parent._children.Remove(this);
            parent._children.Insert(Mathf.Clamp(p_index, 0, parent._children.Count), this);
        }

        /// <summary>
        /// Reparenting in Unity runs OnEnable or OnDisable when the object's activeInHierarchy
        /// changes; this stub only moves it between child lists.
        /// </summary>
        public void SetParent(Transform p_parent)
        {
            parent?._children.Remove(this);
            parent = p_parent;
            p_parent?._children.Add(this);
        }

        internal virtual void CopyTo(Transform p_clone) => p_clone.localScale = localScale;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }

        /// <summary>
        /// The screen rectangle that pointer raycasts test against.
        /// </summary>
        public Rect rect { get; set; }

        internal override void CopyTo(Transform p_clone)
        {
            base.CopyTo(p_clone);
            ((RectTransform)p_clone).anchoredPosition = anchoredPosition;
            ((RectTransform)p_clone).rect = rect;
        }
    }

    /// <summary>
    /// The engine's frame: sets the frame time, calls Update on every active and enabled
    /// behaviour, then clears the mouse's per-frame scroll.
    /// </summary>
    public static class PlayerLoop
    {
        public static void Frame(float p_deltaTime)
        {
            Time.deltaTime = p_deltaTime;
            foreach (GameObject gameObject in GameObject.Live.Where(x => x.activeInHierarchy).ToArray())
            {
                foreach (Behaviour behaviour in gameObject.Components.OfType<Behaviour>().Where(x => x.enabled).ToArray())
                    behaviour.Call("Update");
            }
            InputSystem.Mouse.current.scroll.Set(Vector2.zero);
        }
    }
}
