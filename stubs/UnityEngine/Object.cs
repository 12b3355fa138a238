// Stand-in for the Unity engine, not the engine: objects, components and the scene graph, with the
// members that the game's scripts call and what the example needs to play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in the engine, a destroyed object compares equal to null and converts to false.
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Deep copy of a GameObject with its children and components; fields that point inside the
        /// original's hierarchy point at the copy's counterparts, lists and arrays are copied.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = original.Copy(map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                    }
                }
            }
            copy.transform.SetParent(parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array a:
                    Array array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    IList list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) list.Add(Remap(item, map));
                    return list;
                case IDictionary d:
                    IDictionary dictionary = (IDictionary)Activator.CreateInstance(d.GetType());
                    foreach (DictionaryEntry entry in d) dictionary.Add(entry.Key, entry.Value);
                    return dictionary;
            }
            return value;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Anything but a GameObject is ignored here, unlike Unity, where destroying a
            // component removes just that component.
            if (obj is GameObject gameObject) Engine.doomed.Add(gameObject);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// SetActive only sets the flag and calls no OnEnable or OnDisable, unlike Unity, which
        /// calls them when the active state changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => transform.parent == null ? !prefab : transform.parent.gameObject.inScene;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Call(component, "Awake");
            return component;
        }

        /// <summary>Active scene objects only.</summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(o => o.tag == tag);

        /// <summary>Calls the method on each of the object's MonoBehaviours that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A method that no behaviour has is passed over silently, unlike Unity, whose default
            // SendMessage logs an error when nothing receives it.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }

        internal GameObject Copy(Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            foreach (Component component in components.Skip(1))
            {
                // The clone is built without Awake, unlike Unity's Instantiate, which runs Awake
                // on an active copy's components.
                Component clone = (Component)Activator.CreateInstance(component.GetType());
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Copy(map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        internal void Kill()
        {
            if (destroyed) return;
            foreach (Transform child in transform) child.gameObject.Kill();
            transform.SetParent(null);
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine to its first yield at once; the frame loop resumes it.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    /// <summary>Positions are world positions; moving a transform moves its children with it.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parent;
        readonly List<Transform> children = new List<Transform>();
        Vector3 world;
        /// <summary>
        /// Rotation is only held: turning a transform neither turns nor moves its children, unlike
        /// Unity, where children rotate with their parent.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => world;
            set => Move(value.x - world.x, value.y - world.y, value.z - world.z);
        }

        void Move(float x, float y, float z)
        {
            world = new Vector3(world.x + x, world.y + y, world.z + z);
            children.ForEach(c => c.Move(x, y, z));
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
