// Stand-in for Unity's engine: objects, game objects and components, as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
            {
                return !a && !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, position, rotation);
        }

        /// <summary>
        /// Copies the whole hierarchy with every field, then points the references that lead inside
        /// the original at their copies.
        /// </summary>
        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(root, map);
            foreach (Object o in map.Values)
            {
                if (o is Component c)
                {
                    Remap(c, map);
                }
            }
            copy.name = root.name + "(Clone)";
            copy.transform.SetParent(parent);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            Engine.Wake(copy, true);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject go, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(go.name);
            copy.tag = go.tag;
            copy.activeSelf = go.activeSelf;
            map[go] = copy;
            foreach (Component c in go.components)
            {
                // MemberwiseClone is shallow, so any list, dictionary or other reference field
                // that Remap does not replace stays shared between the original and the copy.
                // Unity's Instantiate copies serialized data, giving the copy its own lists and
                // arrays.
                Component cc = c is Transform ? copy.transform : (Component)c.MemberwiseClone();
                if (!(c is Transform))
                {
                    cc.Reset(copy);
                    copy.components.Add(cc);
                }
                map[c] = cc;
            }
            foreach (Transform child in go.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            copy.transform.position = go.transform.position;
            copy.transform.rotation = go.transform.rotation;
            copy.transform.eulerAngles = go.transform.eulerAngles;
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object to))
                    {
                        f.SetValue(c, to);
                    }
                    else if (v is Object[] a && Array.Exists(a, e => e is not null && map.ContainsKey(e)))
                    {
                        var b = (Object[])a.Clone();
                        for (int i = 0; i < b.Length; i++)
                        {
                            if (b[i] is not null && map.TryGetValue(b[i], out Object e))
                            {
                                b[i] = e;
                            }
                        }
                        f.SetValue(c, b);
                    }
                }
            }
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj)
            {
                Engine.destroys.Add((obj, Time.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal bool prefab;
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            transform.Reset(this);
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
            {
                Engine.Wake(this, true);
            }
            else if (was && !activeInHierarchy)
            {
                // No OnDisable is called on the behaviours that go inactive, unlike Unity.
                Engine.coroutines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            // Awake and OnEnable are not called here. They wait for the next Frame's walk over the
            // scene roots, whereas Unity calls them inside AddComponent when the object is active.
            c.Reset(this);
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && c)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && c)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object uses gives an empty array here. Unity throws when the tag is
            // not defined in the project.
            return Engine.SceneObjects().FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// Calls the method of that name, private or not, on each MonoBehaviour of the object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A name that no behaviour has does nothing here. Unity's default SendMessage logs an
            // error when there is no receiver.
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = Engine.Method(b.GetType(), methodName);
                if (m != null && b)
                {
                    Engine.Call(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        internal virtual void Reset(GameObject owner)
        {
            gameObject = owner;
            name = owner.name;
            destroyed = false;
        }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects on the way up are searched too. Unity's GetComponentInParent skips
            // components on inactive objects unless told to include them.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                // Turning a behaviour off calls no OnDisable, unlike Unity.
                isEnabled = value;
                if (value && awoken && gameObject.activeInHierarchy)
                {
                    OnEnabled();
                }
            }
        }

        internal override void Reset(GameObject owner)
        {
            base.Reset(owner);
            awoken = false;
        }

        internal virtual void Awaken()
        {
        }

        internal virtual void OnEnabled()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void Reset(GameObject owner)
        {
            base.Reset(owner);
            started = false;
        }

        internal override void Awaken()
        {
            Engine.Call(this, "Awake");
        }

        internal override void OnEnabled()
        {
            Engine.Call(this, "OnEnable");
        }

        /// <summary>
        /// Runs the routine at once to its first yield; the rest runs in the frames after.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The routine starts even when the object is inactive. In that case Unity logs an
            // error and does not start it, though here the next Frame then drops it.
            var c = new Coroutine { owner = this, routine = routine };
            Engine.Step(c);
            return c;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// Positions are kept as they are set: there is no world to move children with their parent.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            // Only eulerAngles changes; rotation is left as it was. In Unity, Rotate turns the
            // rotation itself, and eulerAngles is derived from it.
            eulerAngles += new Vector3(xAngle, yAngle, zAngle);
        }
    }
}
