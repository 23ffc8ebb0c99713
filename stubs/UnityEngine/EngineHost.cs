// Stand-in for the engine's player loop. It is the stand-in's own entry point for host/ and tests/, not
// part of the engine's API: scenes are registered as code that builds them, and each frame runs Start,
// FixedUpdate with trigger overlaps, Update, coroutines, tweens and LateUpdate, then destroys what was
// destroyed and loads the scene that was asked for. The engine's messages are called by name on the
// object's own type, public or private; an exception in one is printed and play goes on, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingScene;
        internal static string activeScene = string.Empty;
        static bool building;
        static float fixedTime;

        /// <summary>Exceptions thrown by the game's code since the last Reset.</summary>
        public static int Errors { get; private set; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>An object outside every scene, as a prefab asset is: never updated, found or unloaded.</summary>
        public static GameObject NewPrefab(string name, params Type[] components)
        {
            var go = new GameObject(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.isPrefab = true;
            go.live = false;
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform))
                    go.AddComponent(t);
            }
            return go;
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }

            fixedTime += FrameTime * Time.timeScale;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.started && mb.isActiveAndEnabled)
                        Send(mb, "FixedUpdate");
                }
                Physics();
            }

            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled)
                    Send(mb, "Update");
            }
            RunCoroutines();
            DG.Tweening.DOTween.Update(Time.deltaTime);
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled)
                    Send(mb, "LateUpdate");
            }

            foreach (var pair in destroyQueue.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    destroyQueue.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
            objects.RemoveAll(go => go.destroyed);
            if (pendingScene != null)
                LoadNow();
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++)
                Step();
        }

        /// <summary>The one finger: pressed, moved or lifted at x (0 to 1 across the screen), seen from the next frame on.</summary>
        public static void Pointer(bool down, float x)
        {
            Input.mousePosition = new Vector3(x * Screen.width, Screen.height * 0.5f, 0f);
            if (down && !Input.held)
                Input.downFrame = Time.frameCount + 1;
            else if (!down && Input.held)
                Input.upFrame = Time.frameCount + 1;
            Input.held = down;
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.gameObject.activeInHierarchy)
                    Send(mb, "OnApplicationPause", paused);
            }
        }

        /// <summary>Drops every object, tween and saved state read so far, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                // Their components go with them: a reference kept from before (a cached singleton) equals null.
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            contacts.Clear();
            coroutines.Clear();
            pendingScene = null;
            activeScene = string.Empty;
            fixedTime = 0f;
            Time.time = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Input.held = false;
            Input.downFrame = Input.upFrame = -1;
            // With this fixed seed the random draws repeat from run to run, unlike the engine,
            // which seeds its generator differently on each launch.
            Random.rng = new System.Random(0);
            PlayerPrefs.Reload();
            DG.Tweening.DOTween.Clear(true);
            VoodooSauce.ResetState();
            Errors = 0;
        }

        internal static void Register(GameObject go)
        {
            go.live = true;
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.live && !go.destroyed)
                    yield return go;
            }
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed)
                        yield return c;
                }
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (Component c in LiveComponents())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                    yield return mb;
            }
        }

        internal static void ParentChanged(GameObject go)
        {
            bool live = !go.transform.root.gameObject.isPrefab && !go.destroyed;
            foreach (GameObject g in go.transform.Subtree())
                g.live = live;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && !building && c.gameObject.live && c.gameObject.activeInHierarchy)
                Wake(mb);
        }

        /// <summary>Awake and OnEnable for the behaviours of a new copy, once the whole copy is wired.</summary>
        internal static void ComeToLife(GameObject root)
        {
            if (building || !root.live)
                return;
            foreach (GameObject go in root.transform.Subtree())
            {
                if (go.activeInHierarchy)
                    WakeAll(go);
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (building || !go.live)
                return;
            if (active)
            {
                WakeAll(go);
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    coroutines.RemoveAll(co => co.owner == mb);
                    if (mb.enabled)
                        Send(mb, "OnDisable");
                }
            }
        }

        static void WakeAll(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                    Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed)
                Send(mb, "OnEnable");
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> subtree = go.transform.Subtree();
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.components.ToArray())
                        DestroyComponent(c, g.activeInHierarchy);
                }
                go.transform.SetParent(null, false);
                foreach (GameObject g in subtree)
                    g.destroyed = true;
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
            {
                coroutines.RemoveAll(co => co.owner == mb);
                if (active && mb.enabled)
                    Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in LiveObjects())
            {
                if (go.transform.parent == null && !go.keepOnLoad)
                    DestroyNow(go);
            }
            objects.RemoveAll(go => go.destroyed);
            destroyQueue.RemoveAll(pair => pair.Key.destroyed);
            contacts.Clear();
            activeScene = name;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (go.live && !go.destroyed && go.activeInHierarchy)
                    WakeAll(go);
            }
        }

        /// <summary>Trigger overlaps between a collider with a body and any other active box collider, as
        /// the engine finds them: enter and exit go to both objects.</summary>
        static void Physics()
        {
            // Only trigger enter and exit are sent here, with no OnTriggerStay and no collision
            // messages between two solid colliders, both of which the engine sends; colliders
            // other than boxes never meet.
            var boxes = new List<BoxCollider>();
            foreach (Component c in LiveComponents())
            {
                if (c is BoxCollider b && b.enabled && b.gameObject.activeInHierarchy)
                    boxes.Add(b);
            }
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (BoxCollider a in boxes)
            {
                Rigidbody body = a.attachedRigidbody;
                if (body == null)
                    continue;
                foreach (BoxCollider b in boxes)
                {
                    if (b != a && (a.isTrigger || b.isTrigger) && b.attachedRigidbody != body && a.Overlaps(b)
                        && !now.Contains((b, a)))
                        now.Add((a, b));
                }
            }
            var alive = new HashSet<BoxCollider>(boxes);
            foreach (var pair in contacts)
            {
                if (!now.Contains(pair) && !now.Contains((pair.Item2, pair.Item1)) && alive.Contains(pair.Item1) && alive.Contains(pair.Item2))
                    Trigger("OnTriggerExit", pair.Item1, pair.Item2);
            }
            foreach (var pair in now)
            {
                if (!contacts.Contains(pair) && !contacts.Contains((pair.Item2, pair.Item1)))
                    Trigger("OnTriggerEnter", pair.Item1, pair.Item2);
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Trigger(string message, BoxCollider a, BoxCollider b)
        {
            foreach (Component c in a.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb && !a.destroyed && a.gameObject.activeInHierarchy)
                    Send(mb, message, b);
            }
            foreach (Component c in b.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb && !b.destroyed && b.gameObject.activeInHierarchy)
                    Send(mb, message, a);
            }
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            int argc = args == null ? 0 : args.Length;
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, message, argc), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == argc)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                messages[(type, message, argc)] = method;
            }
            if (method == null)
                return;
            try
            {
                object result = method.Invoke(mb, args);
                // Any message that returns an IEnumerator is run as a coroutine here; the engine
                // does so for messages such as Start but rejects it for Update, FixedUpdate and
                // LateUpdate.
                if (result is IEnumerator routine)
                    StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            Errors++;
            Console.Error.WriteLine("exception: " + e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!coroutines.Contains(co))
                    continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                bool ready = co.waitFor != null ? co.waitFor.done || !coroutines.Contains(co.waitFor)
                                                : Time.time >= co.resumeAt - 1e-5f && Time.frameCount >= co.resumeFrame;
                if (ready)
                    Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            object y = co.routine.Current;
            co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
            // Every other yielded value, null included, resumes after Update on the next frame;
            // the engine would resume a WaitForEndOfFrame at the end of the same frame and a
            // WaitForFixedUpdate after the next fixed step.
            co.resumeFrame = Time.frameCount + 1;
            if (y is Coroutine c)
                co.waitFor = c;
            else if (y is IEnumerator nested)
                co.waitFor = StartCoroutine(co.owner, nested, null);
        }
    }
}
