// Stand-in for the Unity player's core: the frame loop and Unity's order of calls (Awake, OnEnable, Start, Update,
// OnDestroy), Invoke, coroutines, deferred Destroy and scene loading through the scene table the player gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        class Invocation { public MonoBehaviour owner; public string method; public float due; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int pendingScene = -1;
        static int building;

        // The player's scene table: builds scene N's objects (they wake after it returns).
        public static Action<int> SceneBuilder = n => { };
        // Where the game's log goes.
        public static Action<string> Output = Console.WriteLine;
        public static int loadedLevel = -1;
        public static bool quitRequested;
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static void Register(GameObject go) { objects.Add(go); }
        public static List<GameObject> Objects() { return objects.FindAll(g => !g.destroyed); }
        public static List<GameObject> Roots() { return objects.FindAll(g => !g.destroyed && g.transform.parent == null); }

        public static List<GameObject> Tree(GameObject root) {
            List<GameObject> list = new List<GameObject>();
            AddTree(root.transform, list);
            return list;
        }
        static void AddTree(Transform t, List<GameObject> list) {
            list.Add(t.gameObject);
            foreach (Transform c in t.children.ToArray()) AddTree(c, list);
        }
        public static string PathOf(GameObject go) {
            Transform p = go.transform.parent;
            return p == null ? go.name : PathOf(p.gameObject) + "/" + go.name;
        }

        // ---- messages -------------------------------------------------------------------------------------------
        static MethodInfo FindMethod(Type t, string name) {
            string key = t.FullName + ":" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type k = t; k != null && m == null; k = k.BaseType) {
                m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            methods[key] = m;
            return m;
        }
        public static object Call(Component c, string name) {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            try {
                return m.Invoke(c, null);
            } catch (TargetInvocationException e) {
                Report(e.InnerException);
                return null;
            }
        }
        static void Report(Exception e) {
            Errors.Add(e);
            Output("Exception: " + e);
        }

        // ---- activation -----------------------------------------------------------------------------------------
        internal static void ComponentAdded(Component c) {
            Behaviour b = c as Behaviour;
            if (b != null && building == 0 && c.gameObject.activeInHierarchy) Awaken(b);
        }

        static void Awaken(Behaviour b) {
            if (b.awoken || b.destroyed) return;
            b.awoken = true;
            behaviours.Add(b);
            if (b is MonoBehaviour) FillFields((MonoBehaviour)b);
            Call(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy && !b.onEnableCalled) {
                b.onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        // A scene's objects hold what their scripts name: null public fields of engine and stand-in types get a child named after the field.
        static void FillFields(MonoBehaviour mb) {
            Assembly stubs = typeof(Engine).Assembly;
            if (mb.GetType().Assembly == stubs) return;
            foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
                if (f.GetValue(mb) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(GameObject)) value = mb.transform.Find(f.Name).gameObject;
                else if (t == typeof(Transform)) value = mb.transform.Find(f.Name);
                else if (typeof(Texture).IsAssignableFrom(t)) value = new Texture2D { name = f.Name };
                else if (typeof(Component).IsAssignableFrom(t) && t.Assembly == stubs && !t.IsAbstract) value = mb.transform.Find(f.Name).gameObject.GetComponent(t);
                if (value != null) f.SetValue(mb, value);
            }
        }

        static void ActivateObject(GameObject g) {
            foreach (Component c in g.components.ToArray()) {
                Behaviour b = c as Behaviour;
                if (b == null || !g.activeInHierarchy) continue;
                if (!b.awoken) Awaken(b);
                else if (b.enabled && !b.onEnableCalled) { b.onEnableCalled = true; Call(b, "OnEnable"); }
            }
        }
        /// <summary>
        /// OnDisable is never called here, neither on deactivation nor before OnDestroy, unlike
        /// Unity, which calls it in both cases.
        /// </summary>
        static void DeactivateObject(GameObject g) {
            foreach (Component c in g.components.ToArray()) {
                Behaviour b = c as Behaviour;
                if (b != null) b.onEnableCalled = false;
            }
            coroutines.RemoveAll(co => co.owner.gameObject == g);
        }

        static List<KeyValuePair<GameObject, bool>> Snapshot(GameObject go) {
            List<KeyValuePair<GameObject, bool>> list = new List<KeyValuePair<GameObject, bool>>();
            foreach (GameObject g in Tree(go)) list.Add(new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy));
            return list;
        }
        static void Transitions(List<KeyValuePair<GameObject, bool>> before) {
            if (building > 0) return;
            foreach (KeyValuePair<GameObject, bool> p in before) {
                bool now = p.Key.activeInHierarchy;
                if (now && !p.Value) ActivateObject(p.Key);
                else if (!now && p.Value) DeactivateObject(p.Key);
            }
        }
        internal static void SetActive(GameObject go, bool value, bool recursive) {
            List<KeyValuePair<GameObject, bool>> before = Snapshot(go);
            if (recursive) foreach (KeyValuePair<GameObject, bool> p in before) p.Key.activeFlag = value;
            else go.activeFlag = value;
            Transitions(before);
        }
        internal static void Moving(GameObject go, Action move) {
            List<KeyValuePair<GameObject, bool>> before = Snapshot(go);
            move();
            Transitions(before);
        }
        internal static void EnabledChanged(Behaviour b) {
            if (building > 0 || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.onEnableCalled) { b.onEnableCalled = true; Call(b, "OnEnable"); }
            else if (!b.enabled) b.onEnableCalled = false;
        }
        internal static void Activate(GameObject root) {
            foreach (GameObject g in Tree(root)) if (g.activeInHierarchy) ActivateObject(g);
        }

        // A copy of an object's tree with copies of its components (their fields still name what the original's did).
        internal static GameObject Clone(GameObject go, Transform parent) {
            building++;
            GameObject copy = new GameObject(go.name, true);
            copy.activeFlag = go.activeFlag;
            copy.transform.localPosition = go.transform.localPosition;
            copy.transform.localScale = go.transform.localScale;
            if (parent != null) copy.transform.SetParent(parent);
            foreach (Component c in go.components) {
                if (c is Transform) continue;
                // The copy is shallow. Unity's Instantiate instead redirects references that point
                // into the copied tree to their copies.
                Component cc = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                Behaviour b = cc as Behaviour;
                if (b != null) { b.awoken = false; b.started = false; b.onEnableCalled = false; }
                copy.Attach(cc);
            }
            foreach (Transform t in go.transform.children.ToArray()) Clone(t.gameObject, copy.transform);
            building--;
            return copy;
        }

        // ---- destroying and loading ------------------------------------------------------------------------------
        internal static void Destroy(Object o) { if (o != null && !toDestroy.Contains(o)) toDestroy.Add(o); }

        internal static void DestroyNow(Object o) {
            if (o == null) return;
            GameObject go = o as GameObject;
            if (go == null) {
                Component c = (Component)o;
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken) Call(b, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            List<GameObject> tree = Tree(go);
            foreach (GameObject g in tree) if (g.activeInHierarchy) DeactivateObject(g);
            foreach (GameObject g in tree) {
                foreach (Component c in g.components.ToArray()) {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.awoken) Call(b, "OnDestroy");
                    c.destroyed = true;
                }
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (GameObject g in tree) g.destroyed = true;
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        public static void LoadLevel(int index) { pendingScene = index; }

        // Opens a scene at once, as the editor does.
        public static void OpenScene(int index) { LoadNow(index); }

        static void LoadNow(int index) {
            pendingScene = -1;
            foreach (GameObject root in Roots()) if (!root.keepOnLoad) DestroyNow(root);
            invokes.RemoveAll(i => i.owner.destroyed);
            loadedLevel = index;
            Output("[scene] load " + index);
            building++;
            try {
                SceneBuilder(index);
            } finally {
                building--;
            }
            foreach (GameObject root in Roots()) Activate(root);
        }

        // ---- the frame ---------------------------------------------------------------------------------------------
        public static void Frame() {
            Time.Advance();
            Behaviour[] list = behaviours.ToArray();
            foreach (Behaviour b in list) {
                // A Start that returns IEnumerator is called, but the routine it returns is
                // dropped and never stepped, whereas Unity runs it as a coroutine.
                if (!b.destroyed && !b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            }
            foreach (Behaviour b in list) {
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Call(b, "Update");
            }
            RunCoroutines(false);
            RunInvokes();
            RunCoroutines(true);
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            if (pendingScene >= 0) LoadNow(pendingScene);
            Input.EndFrame();
        }

        public static void Run(float seconds) {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        public static void Quit() {
            if (quitRequested) return;
            foreach (GameObject g in Objects()) foreach (Component c in g.components.ToArray()) if (c is Behaviour && ((Behaviour)c).awoken) Call(c, "OnApplicationQuit");
            quitRequested = true;
            Output("[app] quit");
        }

        // Back to a new run: no objects, no prefs, time zero.
        public static void Reset() {
            foreach (GameObject root in Roots()) DestroyNow(root);
            objects.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear(); toDestroy.Clear(); Errors.Clear();
            pendingScene = -1; loadedLevel = -1; quitRequested = false;
            Time.ResetClock();
            Input.Clear();
            PlayerPrefs.DeleteAll();
            Random.InitState(1);
        }

        // ---- Invoke -----------------------------------------------------------------------------------------------
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + delay });
        }
        static void RunInvokes() {
            foreach (Invocation i in invokes.ToArray()) {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.due > Time.time + 1e-4f) continue;
                invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        // ---- coroutines -------------------------------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }
        // Runs the routine to its next yield: null waits for the next frame, WaitForEndOfFrame for this frame's end.
        static void Step(Coroutine co) {
            co.lastStep = Time.frameCount;
            try {
                co.done = !co.routine.MoveNext();
            } catch (Exception e) {
                Report(e);
                co.done = true;
                return;
            }
            // Any yield value other than WaitForEndOfFrame, including a nested Coroutine or an
            // AsyncOperation, resumes on the next frame. Unity waits for a nested coroutine or
            // operation to finish.
            co.endOfFrame = !co.done && co.routine.Current is WaitForEndOfFrame;
        }
        static void RunCoroutines(bool endOfFrame) {
            foreach (Coroutine co in coroutines.ToArray()) {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (co.endOfFrame != endOfFrame) continue;
                if (!endOfFrame && co.lastStep == Time.frameCount) continue;
                Step(co);
                if (co.done) coroutines.Remove(co);
            }
        }
    }
}
