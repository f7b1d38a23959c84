// Stand-in for the Unity engine's player loop, which is not a Unity API: the host (example/ and the
// tests) loads a scene built in code, runs frames, presses keys, begins touches, quits and unloads.
// Each frame: time advances 1/60 s, Start for scripts not yet started, Update, coroutines, then
// trigger enter/exit between overlapping colliders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        static readonly List<Touch> pendingTouches = new List<Touch>();
        static bool loading;

        public static int frameCount { get; private set; }
        public static bool QuitRequested { get; private set; }

        /// <summary>Objects made between BeginLoad and EndLoad get Awake and OnEnable at EndLoad, once
        /// the scene's fields are wired, as when Unity loads a scene.</summary>
        public static void BeginLoad() { loading = true; }

        public static void EndLoad()
        {
            loading = false;
            foreach (GameObject go in objects.ToArray())
                if (go && go.transform.parent == null && go.activeSelf) Activated(go);
        }

        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        public static void BeginTouch(Vector2 position) { pendingTouches.Add(new Touch { phase = TouchPhase.Began, position = position }); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            // Every frame lasts exactly 1/60 s scaled by timeScale, whereas Unity's deltaTime
            // follows the measured length of each frame.
            Time.deltaTime = 1f / 60f * Time.timeScale;
            Time.elapsed += Time.deltaTime;
            // realElapsed steps a fixed 1/60 s per frame whatever the wall clock does, whereas
            // Unity's real-time clock follows the wall clock.
            Time.realElapsed += 1.0 / 60.0;
            Input.keysDown = pendingKeys.ToArray();
            Input.touches = pendingTouches.ToArray();
            pendingKeys.Clear();
            pendingTouches.Clear();

            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour b in all)
                if (Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in all)
                if (Live(b) && b.started) Send(b, "Update");
            ResumeCoroutines();
            // Trigger messages come once per frame, after Update and coroutines; Unity sends them
            // from its fixed physics step, before Update.
            Triggers();

            Input.keysDown = new KeyCode[0];
            Input.touches = new Touch[0];
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b && b.gameObject.activeInHierarchy) Send(b, "OnApplicationQuit");
        }

        /// <summary>Destroys every object, as loading another scene does.</summary>
        public static void Unload()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            coroutines.Clear();
            overlaps.Clear();
            pendingKeys.Clear();
            pendingTouches.Clear();
            // Unity keeps Time.timeScale across scene loads; here unloading resets it to 1.
            Time.timeScale = 1f;
            QuitRequested = false;
        }

        static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argc) { found = m; break; }
                if (found != null) break;
            }
            methods[(type, name, argc)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e) { Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b && go.activeInHierarchy) Send(b, message, arg);
        }

        internal static void Added(Component c)
        {
            if (c is Collider col) colliders.Add(col);
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (!loading && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.onEnableSent && b.gameObject.activeInHierarchy) { b.onEnableSent = true; Send(b, "OnEnable"); }
        }

        internal static void Activated(GameObject go)
        {
            if (loading) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && go.activeInHierarchy) Wake(b);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activated(child.gameObject);
        }

        internal static void Deactivated(GameObject go)
        {
            if (loading) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b, null);
                    if (b.onEnableSent) { b.onEnableSent = false; Send(b, "OnDisable"); }
                }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Deactivated(child.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (loading || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.onEnableSent) { b.onEnableSent = true; Send(b, "OnEnable"); }
            else if (!b.enabled && b.onEnableSent) { b.onEnableSent = false; Send(b, "OnDisable"); }
        }

        // Coroutines ------------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            c.lastFrame = frameCount;
            if (!more) { c.done = true; return; }
            object y = c.routine.Current;
            c.waitFor = y as Coroutine;
            // Only WaitForSeconds and a Coroutine are waited on; anything else, null included,
            // resumes next frame, whereas Unity also honours WaitForEndOfFrame, WaitForFixedUpdate
            // and custom yield instructions.
            c.waitUntil = y is WaitForSeconds w ? Time.elapsed + w.seconds : 0;
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.lastFrame >= frameCount) continue;
                if (!c.owner) { c.done = true; continue; }
                if (c.waitFor != null && !c.waitFor.done) continue;
                if (Time.elapsed + 1e-6 < c.waitUntil) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && (name == null || c.methodName == name)) c.done = true;
        }

        // Physics ---------------------------------------------------------------------------------

        internal static void Triggers()
        {
            var live = new List<Collider>();
            var mins = new List<Vector3>();
            var maxs = new List<Vector3>();
            foreach (Collider c in colliders)
                if (c && c.enabled && c.gameObject.activeInHierarchy)
                {
                    c.Bounds(out Vector3 min, out Vector3 max);
                    live.Add(c);
                    mins.Add(min);
                    maxs.Add(max);
                }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // A pair counts when either collider is a trigger and their min/max boxes
                    // overlap; Unity also needs a Rigidbody on one of the two and tests the real
                    // shapes.
                    if ((a.isTrigger || b.isTrigger) && Collider.Overlap(mins[i], maxs[i], mins[j], maxs[j])) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            HashSet<(Collider, Collider)> before = overlaps;
            overlaps = now;
            foreach (var p in now)
                if (!before.Contains(p)) { SendToObject(p.Item1.gameObject, "OnTriggerEnter", p.Item2); SendToObject(p.Item2.gameObject, "OnTriggerEnter", p.Item1); }
            foreach (var p in before)
                if (!now.Contains(p)) { SendToObject(p.Item1.gameObject, "OnTriggerExit", p.Item2); SendToObject(p.Item2.gameObject, "OnTriggerExit", p.Item1); }
        }

        // Instantiate -----------------------------------------------------------------------------

        internal static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.SetActiveRaw(false);
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyLocal(source.transform);
            if (parent != null) go.transform.SetParent(parent, false);
            MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // The copy takes every field shallowly, private and unserialized ones included,
                // whereas Unity's Instantiate copies only serialized fields.
                var copy = (Component)clone.Invoke(c, null);
                copy.gameObject = go;
                if (copy is MonoBehaviour b) { b.awoken = false; b.onEnableSent = false; b.started = false; }
                if (copy is Collider col) col.id = Collider.nextId++;
                go.components.Add(copy);
                map[c] = copy;
                bool wasLoading = loading;
                loading = true;
                Added(copy);
                loading = wasLoading;
            }
            foreach (Transform child in source.transform) Copy(child.gameObject, go.transform, map);
            go.SetActiveRaw(source.activeSelf);
            return go;
        }

        internal static void Remap(Dictionary<Object, Object> map)
        {
            foreach (Object o in new List<Object>(map.Values))
            {
                if (!(o is Component) || o is Transform) continue;
                for (Type t = o.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(o);
                        if (v is Object ov && map.TryGetValue(ov, out Object mapped)) f.SetValue(o, mapped);
                        else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                        {
                            var copy = (Array)arr.Clone();
                            for (int i = 0; i < copy.Length; i++)
                                if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                            f.SetValue(o, copy);
                        }
                        else if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                        {
                            var copy = (IList)Activator.CreateInstance(v.GetType());
                            foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
                            f.SetValue(o, copy);
                        }
                    }
            }
        }
    }
}
