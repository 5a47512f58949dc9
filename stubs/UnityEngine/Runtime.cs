// Stand-in of the Unity engine's player loop: the life cycle of MonoBehaviours (Awake, OnEnable, Start, FixedUpdate,
// Update, OnDisable, OnDestroy and the other messages, found by name as Unity does), coroutines,
// Destroy at the end of the frame, Instantiate and scene loading. The host calls LoadScene, Frame and SendMessageToAll.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal object waiting;
        internal float resumeTime;
        internal int frameYielded;
        internal bool done;
        internal bool byName;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Advanced only by the dt the host hands to Frame, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), Action<MonoBehaviour, object>> messages = new Dictionary<(Type, string), Action<MonoBehaviour, object>>();
        static bool loading;
        static double frameClock, fixedClock;
        internal static Action pendingLoad;

        /// <summary>The host's input for the next frame, delivered after its fixed steps and before Update, as Unity's
        /// event system delivers a drag.</summary>
        public static Action pendingInput;

        /// <summary>The host's scene, built again by SceneManager.LoadScene.</summary>
        public static Action sceneBuilder;

        /// <summary>The objects of the scene, for the host to read.</summary>
        public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(g => !g.destroyed && !IsAsset(g)); } }

        /// <summary>Keeps a host-made object as a prefab: out of the scene, only copied by Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go) { go.isAsset = true; return go; }

        static bool IsAsset(GameObject g) { var t = g.transform; while (t.parent != null) t = t.parent; return t.gameObject.isAsset; }

        /// <summary>Tears the scene down and builds it through sceneBuilder; Awake and OnEnable run once all of it is built.</summary>
        public static void LoadScene()
        {
            foreach (var g in objects.ToList()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
            coroutines.Clear();
            pendingInput = null;
            loading = true;
            try { sceneBuilder(); }
            finally { loading = false; }
            foreach (var g in objects.ToList()) if (g.transform.parent == null) Sync(g);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider2D col) colliders.Add(col);
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        /// <summary>Runs Awake, OnEnable and OnDisable on the objects below go whose state changed.</summary>
        internal static void Sync(GameObject go)
        {
            if (loading || go == null) return;
            foreach (var c in go.components.ToList())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                bool activeNow = go.activeInHierarchy;
                if (activeNow && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
                if (Live(b) && !b.onEnabled) { b.onEnabled = true; Send(b, "OnEnable"); }
                else if (!Live(b) && b.onEnabled)
                {
                    b.onEnabled = false;
                    if (!go.activeInHierarchy) StopCoroutines(b, x => true);
                    Send(b, "OnDisable");
                }
            }
            foreach (var child in go.transform.children.ToList()) Sync(child.gameObject);
        }

        static Action<MonoBehaviour, object> Find(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var call)) return call;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m == null) continue;
                var self = Expression.Parameter(typeof(MonoBehaviour));
                var arg = Expression.Parameter(typeof(object));
                var ps = m.GetParameters();
                Expression body = Expression.Call(Expression.Convert(self, t), m,
                    ps.Select(p => (Expression)Expression.Convert(arg, p.ParameterType)));
                call = Expression.Lambda<Action<MonoBehaviour, object>>(body, self, arg).Compile();
                break;
            }
            messages[(type, name)] = call;
            return call;
        }

        internal static bool Handles(MonoBehaviour b, string message) { return Find(b.GetType(), message) != null; }

        internal static bool Send(MonoBehaviour b, string message, object arg = null)
        {
            var call = Find(b.GetType(), message);
            if (call == null) return false;
            try { call(b, arg); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        /// <summary>Sends a message such as OnApplicationPause to every live behaviour.</summary>
        public static void SendMessageToAll(string message, object arg = null)
        {
            foreach (var b in behaviours.ToList()) if (Live(b)) Send(b, message, arg);
        }

        /// <summary>Like Unity, objects made by a Start get theirs in the same pass, before any physics.</summary>
        static void RunStarts()
        {
            for (bool any = true; any; )
            {
                any = false;
                foreach (var b in behaviours.ToList())
                    if (!b.started && Live(b)) { b.started = any = true; Send(b, "Start"); }
            }
        }

        static void Call(string message)
        {
            foreach (var b in behaviours.ToList())
                if (b.started && Live(b)) Send(b, message);
        }

        /// <summary>The clocks of a new start of the app.</summary>
        public static void ResetClock()
        {
            frameClock = fixedClock = 0;
            Time.time = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0;
        }

        /// <summary>One frame of dt seconds: Start, FixedUpdate steps with physics, the host's input, Update, coroutines,
        /// end-of-frame coroutines, then the destroys and a requested scene load.</summary>
        public static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            RunStarts();
            frameClock += dt * Time.timeScale;
            // Runs every fixed step that fits in the frame, with no cap like Unity's
            // Time.maximumDeltaTime. For example, dt 0.1 at the default 0.02 gives five
            // FixedUpdate and physics steps, and a longer dt gives proportionally more.
            while (fixedClock + Time.fixedDeltaTime <= frameClock + 1e-6)
            {
                fixedClock += Time.fixedDeltaTime;
                Time.time = (float)fixedClock;
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics2D.Step();
                RunStarts();
            }
            Time.time = (float)frameClock;
            Time.deltaTime = dt * Time.timeScale;
            var input = pendingInput;
            pendingInput = null;
            input?.Invoke();
            Call("Update");
            StepCoroutines(false);
            StepCoroutines(true);
            foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
            if (pendingLoad != null) { var load = pendingLoad; pendingLoad = null; load(); }
        }

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, bool byName = false)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            string typeName = routine.GetType().Name;
            var co = new Coroutine { owner = owner, routine = routine, name = typeName.StartsWith("<") ? typeName.Substring(1, typeName.IndexOf('>') - 1) : typeName, byName = byName };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.done) { co.done = true; coroutines.Remove(co); return; }
            co.waiting = co.routine.Current;
            co.frameYielded = Time.frameCount;
            if (co.waiting is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waiting)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.resumeTime;
                case Coroutine nested: return nested.done;
                case CustomYieldInstruction custom: return !endOfFrame && !custom.keepWaiting;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame && Time.frameCount > co.frameYielded;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
                if (!co.done && coroutines.Contains(co) && Ready(co, endOfFrame)) Advance(co);
        }
        #endregion

        #region Destroy and Instantiate
        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                go.active = false;
                Sync(go);
                foreach (var c in go.components.ToList()) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.onEnabled) { b.onEnabled = false; StopCoroutines(b, x => true); Send(b, "OnDisable"); }
                    if (b.awoken) Send(b, "OnDestroy");
                }
                if (!(c is Transform)) c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            var root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(root, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map, src.GetType().Namespace?.StartsWith("UnityEngine") == true || src.GetType().Namespace == "TMPro");
                copy.name = root.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { loading = wasLoading; }
            Sync(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go;
            // Of a RectTransform only anchoredPosition is copied; Unity's Instantiate also copies
            // its anchors, pivot and size.
            if (src.transform is RectTransform srt) go.AddComponent<RectTransform>().anchoredPosition = srt.anchoredPosition;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.rotation = src.transform.rotation;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.components.Add(nc);
                Register(nc);
                if (c is Behaviour cb && !cb.enabled) ((Behaviour)nc).enabled = false;
                map[c] = nc;
            }
            foreach (Transform child in src.transform) CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>Copies the fields that Unity serializes (all plain fields of engine components), pointing
        /// references inside the copied hierarchy at the copies.</summary>
        static object CopyFields(object src, object dst, Dictionary<object, object> map, bool allFields)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!allFields && !Serialization.IsSerialized(f)) continue;
                    if (allFields && !(f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType))) continue;
                    var v = CopyValue(f.GetValue(src), f.FieldType, map);
                    if (v != Skip) f.SetValue(dst, v);
                }
            return dst;
        }

        static readonly object Skip = new object();

        static object CopyValue(object v, Type type, Dictionary<object, object> map)
        {
            if (v == null || type.IsValueType || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (type.IsArray)
            {
                var src = (Array)v;
                var arr = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), type.GetElementType(), map), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(CopyValue(item, type.GetGenericArguments()[0], map));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
                return CopyFields(v, Activator.CreateInstance(type, true), map, false);
            return Skip;
        }
        #endregion
    }
}
