// Stand-in for the Unity player loop: scenes registered by the host, frames, messages sent by name
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationPause), coroutines and the
// destroy queue. Not part of Unity's API: the console example and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        static List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int building;
        static int pendingLevel = -1;

        /// <summary>Every line logged, in order (Debug.Log, URLs, ads, sounds, exceptions).</summary>
        public static readonly List<string> Logs = new List<string>();
        /// <summary>Where logged lines go as they come; the example prints them.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }
        internal static int loadedLevel = -1;

        public static void Log(string line)
        {
            Logs.Add(line);
            if (Output != null) Output(line);
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static string SceneName(int index) { return index < 0 ? string.Empty : scenes[index].Key; }
        internal static void RequestLoad(int index) { pendingLevel = index; }
        internal static void RequestLoad(string name) { pendingLevel = scenes.FindIndex(s => s.Key == name); }

        /// <summary>Loads a scene at once (the host's first scene).</summary>
        public static void LoadScene(string name)
        {
            RequestLoad(name);
            LoadPending();
        }

        /// <summary>Forgets every object, queued call and logged line; the scenes stay registered.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects = new List<GameObject>();
            coroutines = new List<Coroutine>();
            destroyQueue = new List<KeyValuePair<float, Object>>();
            nextFrame = new List<Action>();
            Logs.Clear();
            pendingLevel = -1;
            loadedLevel = -1;
            QuitRequested = false;
            Time.time = 0;
            Time.frameCount = 0;
            Input.Clear();
            PlayerPrefs.Reload();
            Resources.cache.Clear();
            UnityEngine.Advertisements.Advertisement.Reset();
            maiounitysample.maiounitylibrary.MaioBridge.Reset();
            TapjoyUnity.Tapjoy.Reset();
            Notification.ResetAllLocalNotifications();
        }

        /// <summary>Runs an action at the start of the next frame.</summary>
        public static void Later(Action action) { nextFrame.Add(action); }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            List<Action> calls = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in calls) Catch(a);

            List<Component> live = LiveComponents();
            foreach (Component c in live)
                if (c.live && !c.started) { c.started = true; Call(c, "Start"); }
            foreach (Component c in live)
                if (c.live && c.started) Call(c, "Update");

            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && co.frame != Time.frameCount && IsReady(co)) Step(co);
            coroutines.RemoveAll(c => c.done);

            Application.EndOfFrame();
            foreach (var d in destroyQueue.Where(d => d.Key <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Value);
            }
            LoadPending();
            Input.Clear();
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && !QuitRequested; i++) Frame();
        }

        /// <summary>Sends a message to every active script, as the player does for OnApplicationPause.</summary>
        public static void Broadcast(string message, object value)
        {
            foreach (Component c in LiveComponents())
                if (c.live) Call(c, message, value);
        }

        /// <summary>The components that got OnEnable and no OnDisable since: those on active objects.</summary>
        static List<Component> LiveComponents()
        {
            return objects.SelectMany(o => o.components).Where(c => c.live).ToList();
        }

        static void LoadPending()
        {
            if (pendingLevel < 0) return;
            int level = pendingLevel;
            pendingLevel = -1;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) DestroyNow(go);
            loadedLevel = level;
            Build(scenes[level].Value);
        }

        /// <summary>Builds objects with Awake held back until the whole set is wired.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0)
                foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) Refresh(go);
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to the scripts under go whose state changed.</summary>
        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go.isAsset || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToList())
            {
                bool on = active && !c.destroyed;
                if (on && !c.live)
                {
                    c.live = true;
                    if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
                    if (c.live) Call(c, "OnEnable");
                }
                else if (!on && c.live)
                {
                    c.live = false;
                    Call(c, "OnDisable");
                    StopCoroutines(c);
                }
            }
            foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (!Object.IsNull(obj)) destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
        }

        static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                Finish(c);
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToList()) Finish(c);
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void Finish(Component c)
        {
            if (c.live) { c.live = false; Call(c, "OnDisable"); }
            if (c.awoken) Call(c, "OnDestroy");
            StopCoroutines(c);
            c.destroyed = true;
        }

        /// <summary>Calls a method by name, public or not, the most derived one first.</summary>
        internal static void Call(object target, string name, object value = null)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            Catch(() => m.Invoke(target, args));
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            methods[key] = found;
            return found;
        }

        /// <summary>Runs game code as the player does: an exception is logged and the frame goes on.</summary>
        internal static void Catch(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Log("Exception: " + e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner)) co.done = true;
        }

        static bool IsReady(Coroutine co)
        {
            return !(co.waiting is WaitForSeconds) || Time.time >= co.resumeAt - 0.0001f;
        }

        static void Step(Coroutine co)
        {
            co.frame = Time.frameCount;
            bool more = false;
            Catch(() => more = co.routine.MoveNext());
            co.done = !more;
            co.waiting = more ? co.routine.Current : null;
            if (co.waiting is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)co.waiting).seconds;
        }

        /// <summary>The object's path of names; a name shared with a sibling gets its index, e.g. Row[2].</summary>
        public static string PathOf(GameObject go)
        {
            string name = go.name;
            Transform p = go.transform.parent;
            if (p == null) return name;
            List<Transform> same = p.children.Where(c => c.gameObject.name == name).ToList();
            if (same.Count > 1) name += "[" + same.IndexOf(go.transform) + "]";
            return PathOf(p.gameObject) + "/" + name;
        }

        /// <summary>Active components of a type, newest first (the topmost on screen).</summary>
        public static List<T> Active<T>() where T : Component
        {
            return objects.Where(o => o.activeInHierarchy).OrderByDescending(o => o.id)
                .SelectMany(o => o.components.OfType<T>()).ToList();
        }
    }
}
