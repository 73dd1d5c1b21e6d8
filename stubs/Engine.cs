// Stand-in for Unity's player loop: the host that builds scenes, steps frames and runs the scripts' callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public static readonly List<Exception> Errors = new List<Exception>();
        public static readonly List<Touch> Touches = new List<Touch>();
        public static Vector3 MousePosition;
        static int Frame;

        internal static double time, levelLoadTime;
        internal static int sceneIndex, pendingScene = -1;
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Component> pendingWake = new List<Component>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool inStep;
        static double fixedTime;

        class Invocation { public MonoBehaviour owner; public string method; public double due; public float repeat; }

        public static void Press(KeyCode key) { held.Add(key); pendingDown.Add(key); }
        public static void Release(KeyCode key) { held.Remove(key); pendingUp.Add(key); }

        public static void Run(float seconds, float dt = 1f / 30f)
        {
            int steps = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < steps; i++) Step(dt);
        }

        public static void Step(float dt)
        {
            inStep = true;
            Frame++;
            time += dt;
            Time.deltaTime = dt;
            down.Clear(); down.UnionWith(pendingDown); pendingDown.Clear();
            up.Clear(); up.UnionWith(pendingUp); pendingUp.Clear();

            Component[] waking = pendingWake.ToArray();
            pendingWake.Clear();
            foreach (Component c in waking) c.pending = false;
            foreach (Component c in waking) Refresh(c);
            RunStarts();

            // Fixed steps catch up without limit here, whereas Unity caps a frame's catch-up
            // through Time.maximumDeltaTime.
            for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Component c in Live()) Call(c, "FixedUpdate");
                Physics.StepTriggers();
                Time.deltaTime = dt;
            }
            foreach (Component c in Live()) Call(c, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (Component c in Components<Component>())
            {
                c.EngineFrame(dt);
                if (c is Animator a && a.enabled) SendMessage(c.gameObject, "OnAnimatorMove", null);
            }
            foreach (Component c in Live()) Call(c, "LateUpdate");

            foreach (var p in pendingDestroy.ToArray())
                if (p.Value <= time + 1e-6) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
            inStep = false;
            if (pendingScene >= 0) LoadPendingScene();
        }

        public static GameObject MakePrefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isPrefab = true;
                foreach (Component c in t.gameObject.components) pendingWake.Remove(c);
            }
            return go;
        }

        public static void Reset()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); pendingWake.Clear(); invokes.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            held.Clear(); down.Clear(); up.Clear(); pendingDown.Clear(); pendingUp.Clear(); Touches.Clear();
            MousePosition = Vector3.zero;
            time = levelLoadTime = fixedTime = 0; Frame = 0; sceneIndex = 0; pendingScene = -1; inStep = false;
            Time.deltaTime = 0f;
            PlayerPrefs.DeleteAll();
            Errors.Clear();
            Screen.Reset();
            SceneManager.Reset();
            Physics.ResetState();
            LeanTween.ResetState();
            UnityEngine.Random.ResetState();
        }

        static void LoadPendingScene()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.isPrefab && !go.keep && !go.destroyed && go.transform.parent == null) DestroyNow(go);
            sceneIndex = pendingScene;
            pendingScene = -1;
            levelLoadTime = time;
            SceneManager.RaiseLoaded();
        }

        // ---- registry and queries ----
        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && !g.isPrefab).ToArray();
        }

        internal static IEnumerable<T> Components<T>() where T : Component
        {
            return components.OfType<T>().Where(c => !c.destroyed && !c.gameObject.isPrefab && c.gameObject.activeInHierarchy).ToArray();
        }

        static IEnumerable<Component> Live()
        {
            return Components<Component>().Where(c => c.started && c.IsEnabled);
        }

        static void RunStarts()
        {
            for (int round = 0; round < 100; round++)
            {
                Component[] todo = Components<Component>().Where(c => c.awoken && !c.started && c.IsEnabled).ToArray();
                if (todo.Length == 0) return;
                foreach (Component c in todo)
                    if (!c.started && !c.destroyed && c.gameObject.activeInHierarchy && c.IsEnabled)
                    {
                        c.started = true;
                        Call(c, "Start");
                    }
            }
        }

        // ---- components and lifecycle ----
        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in rc.types)
                    if (go.GetComponent(t) == null) AddComponent(go, t);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            FillSerialized(c, 0);
            if (c is Transform t2)
            {
                Transform old = go.transform;
                if (old != null)
                {
                    t2.localPosition = old.localPosition; t2.localRotation = old.localRotation; t2.localScale = old.localScale;
                    t2._parent = old._parent;
                    if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = t2;
                    t2.children.AddRange(old.children);
                    foreach (Transform ch in old.children) ch._parent = t2;
                    go.components.Remove(old);
                    components.Remove(old);
                    old.destroyed = true;
                }
                go.transform = t2;
                go.components.Insert(0, c);
            }
            else go.components.Add(c);
            components.Add(c);
            if (go.isPrefab) return c;
            // Outside Step the new component only wakes at the next Step, whereas Unity calls
            // Awake and OnEnable inside AddComponent itself.
            if (inStep) Refresh(c);
            else { c.pending = true; pendingWake.Add(c); }
            return c;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsAbstract
                && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static void FillSerialized(object o, int depth)
        {
            if (depth > 6) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Engine).Assembly || f.GetValue(o) != null) continue;
                Type ft = f.FieldType;
                if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                else if (ft == typeof(string)) f.SetValue(o, "");
                else if (IsSerializableClass(ft))
                {
                    object inner = Activator.CreateInstance(ft);
                    FillSerialized(inner, depth + 1);
                    f.SetValue(o, inner);
                }
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (go.isPrefab) return;
            foreach (Component c in go.components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.children.ToArray()) RefreshHierarchy(child.gameObject);
        }

        internal static void Refresh(Component c)
        {
            if (c.destroyed || c.pending || c.gameObject.isPrefab) return;
            bool active = c.gameObject.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed) return;
                active = c.gameObject.activeInHierarchy;
            }
            bool on = active && c.awoken && c.IsEnabled;
            if (on && !c.enabledCalled) { c.enabledCalled = true; Call(c, "OnEnable"); }
            else if (!on && c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        static void Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        internal static void SendMessage(GameObject go, string method, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && c.awoken && !c.destroyed) Call(c, method, arg);
        }

        // ---- destroy and instantiate ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) pendingDestroy.Add(new KeyValuePair<Object, double>(obj, time + t));
        }

        /// <summary>
        /// A Transform given here is only flagged destroyed and stays in its object's component
        /// list, whereas Unity refuses to destroy a Transform and logs an error.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c && !(obj is Transform)) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            components.Remove(c);
        }

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null) throw new ArgumentException("Instantiate: not a GameObject or Component");
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject copy = CloneObject(source, null, map, pairs);
            copy._name = source._name + "(Clone)";
            foreach (var (from, to) in pairs)
                foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map, 0));
            foreach (var (from, to) in pairs)
                if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            // Outside Step the clones only get Awake and OnEnable at the next Step, whereas Unity
            // runs them during Instantiate.
            foreach (var (_, to) in pairs)
            {
                if (inStep) Refresh(to);
                else { to.pending = true; pendingWake.Add(to); }
            }
            return (T)map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(source._name, true) { tag = source.tag };
            go.SetActiveRaw(source.activeSelf);
            map[source] = go;
            foreach (Component c in source.components)
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                components.Add(n);
                map[c] = n;
                if (n is Transform t)
                {
                    go.transform = t;
                    t._parent = parent;
                    if (parent != null) parent.children.Add(t);
                }
                pairs.Add((c, n));
            }
            foreach (Transform child in source.transform.children)
                CloneObject(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static object Remap(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = value.GetType();
            if (value is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)value) n.Add(Remap(e, map, depth));
                return n;
            }
            if (depth < 6 && IsSerializableClass(t))
            {
                object n = Activator.CreateInstance(t);
                foreach (FieldInfo f in Fields(t)) f.SetValue(n, Remap(f.GetValue(value), map, depth + 1));
                return n;
            }
            return value;
        }

        // ---- invokes and coroutines ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.due > time + 1e-6) continue;
                if (i.owner == null) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                if (Method(i.owner.GetType(), i.method) == null)
                    Debug.LogException(new MissingMethodException(i.owner.GetType().Name, i.method));
                else Call(i.owner, i.method);
            }
        }

        /// <summary>
        /// The coroutine starts even when the owner's object is inactive, whereas Unity refuses and
        /// logs an error.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == owner && (which == co || which == co.routine)) { co.done = true; coroutines.Remove(co); }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (co.resumeFrame > Frame || co.resumeTime > time + 1e-6) continue;
                Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            if (more)
            {
                co.resumeFrame = Frame + 1;
                co.resumeTime = 0;
                // Any other yielded value, such as a nested IEnumerator or Coroutine, waits one
                // frame here; Unity would wait until that routine finishes.
                if (co.routine.Current is WaitForSeconds w) { co.resumeFrame = 0; co.resumeTime = time + w.seconds; }
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }
    }
}
