// Stand-in for UnityEngine.Object, GameObject and Component: scene objects, their components and Unity's null rules for destroyed objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        string objectName = "";
        internal bool destroyed;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original) {
            GameObject go = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Engine.Clone(go, null);
            copy.name = go.name + "(Clone)";
            Engine.Activate(copy);
            return original is Component ? copy.GetComponent(original.GetType()) : copy;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static void Destroy(Object o) { Engine.Destroy(o); }
        public static void DontDestroyOnLoad(Object o) {
            GameObject go = o as GameObject ?? (o as Component).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type t) {
            foreach (GameObject go in Engine.Objects()) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (t.IsInstanceOfType(c)) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true, keepOnLoad, inScene;
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene) {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform();
            Attach(transform);
            if (inScene) Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy {
            get { return inScene && !destroyed && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        // Unity 4's GameObject.active: reads as active in the hierarchy, sets the object's own flag.
        public bool active { get { return activeInHierarchy; } set { Engine.SetActive(this, value, false); } }

        public void SetActiveRecursively(bool value) { Engine.SetActive(this, value, true); }

        internal void Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
        }

        public Component GetComponent(Type t) {
            foreach (Component c in components) if (t.IsInstanceOfType(c)) return c;
            // A missing concrete component is added and returned, unlike Unity, which returns
            // null.
            return t.IsAbstract || t.IsInterface ? null : AddComponent(t);
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        // Finds a component without adding one.
        public Component FindComponent(Type t) {
            foreach (Component c in components) if (t.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.Tree(this)) {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (c is T) found.Add(c as T);
            }
            return found.ToArray();
        }
        public Component AddComponent(Type t) {
            Component c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// No error is logged when no component has the method. Unity's default SendMessage logs
        /// one.
        /// </summary>
        public void SendMessage(string method) { foreach (Component c in components.ToArray()) Engine.Call(c, method); }
        public static GameObject Find(string name) {
            foreach (GameObject go in Engine.Objects()) if (go.activeInHierarchy && (go.name == name || Engine.PathOf(go).EndsWith("/" + name))) return go;
            return null;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component {
        bool enabledFlag = true;
        internal bool awoken, started, onEnableCalled;
        public bool enabled {
            get { return enabledFlag; }
            set {
                if (enabledFlag == value) return;
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && gameObject.activeInHierarchy; } }
    }
}
