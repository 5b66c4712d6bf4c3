// Stand-in for the Unity engine: the host's part (scenes, prefabs, the frame loop, messages, cloning,
// 2D triggers) that the example program drives. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        static bool building;
        static Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame = -1;
        static float fixedTime;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static HashSet<Tuple<Collider2D, Collider2D>> contacts = new HashSet<Tuple<Collider2D, Collider2D>>();

        /// <summary>The build makes the scene's objects; they get their messages once all of them exist.</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>An asset object: it and its children get no messages and are not in the scene.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { asset = true };
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject g in SceneObjects().Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(g);
            }
            objects.Clear();
            contacts.Clear();
            building = true;
            scenes[name]();
            building = false;
            foreach (GameObject g in objects.ToList())
            {
                foreach (Component c in g.components.ToList())
                {
                    if (!g.destroyed && !g.IsAsset && g.activeInHierarchy)
                    {
                        Wake(c);
                    }
                }
            }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && !g.IsAsset);
        }

        internal static bool Quiet(GameObject g)
        {
            return building || g.IsAsset;
        }

        // ---------------------------------------------------------------- frames

        /// <summary>Waits until the next frame is due on the wall clock, then runs it.</summary>
        public static void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            if (lastFrame < 0)
            {
                lastFrame = now - FrameTime;
            }
            double wait = lastFrame + FrameTime - now;
            if (wait > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(wait));
                now = clock.Elapsed.TotalSeconds;
            }
            float dt = (float)Math.Min(now - lastFrame, 1.0 / 3);
            lastFrame = now;
            Step(dt);
        }

        /// <summary>Runs frames for that many seconds of the wall clock.</summary>
        public static void Run(float seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (clock.Elapsed.TotalSeconds < end)
            {
                Frame();
            }
        }

        static void Step(float dt)
        {
            Input.BeginFrame();
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            StartNew();
            fixedTime += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                // Inside FixedUpdate only deltaTime is switched; Time.time keeps the frame's value
                // advanced above, whereas Unity returns Time.fixedTime there.
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Live<MonoBehaviour>())
                {
                    Send(b, "FixedUpdate");
                }
                Triggers();
            }
            Time.deltaTime = frameDelta;
            StartNew();
            // No LateUpdate message is sent anywhere in the frame, unlike Unity, which calls it
            // after every Update.
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.started))
            {
                Send(b, "Update");
            }
            foreach (MonoBehaviour b in SceneObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                foreach (var due in b.invokes.Where(i => i.Value <= Time.time).ToList())
                {
                    b.invokes.Remove(due);
                    if (b && b.gameObject.activeInHierarchy)
                    {
                        Send(b, due.Key);
                    }
                }
            }
            Guard(LeanTween.Update);
            foreach (Animator a in Live<Animator>())
            {
                a.Tick(Time.deltaTime);
            }
            foreach (Object o in destroyQueue.ToList())
            {
                DestroyNow(o);
            }
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            Input.EndFrame();
        }

        /// <summary>Enabled components of active scene objects, as a list taken now.</summary>
        static List<T> Live<T>() where T : Component
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c.IsEnabled).ToList();
        }

        static void StartNew()
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => !b.started && b.awoken))
            {
                b.started = true;
                Send(b, "Start");
            }
        }

        // ---------------------------------------------------------------- messages

        /// <summary>Calls the named method, most-derived declaration first, private ones included.</summary>
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            if (target.destroyed)
            {
                return;
            }
            string key = target.GetType().FullName + "." + message + "/" + args.Length;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = target.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(target, args));
            }
        }

        /// <summary>An exception in a script is logged and the frame goes on, as in the engine.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
            }
        }

        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed)
            {
                return;
            }
            c.awoken = true;
            c.Awaken();
            if (c.IsEnabled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.Enabled();
            }
        }

        internal static void HierarchyChanged(GameObject g, bool nowActive)
        {
            if (Quiet(g))
            {
                return;
            }
            if (nowActive)
            {
                Activate(g);
            }
            else
            {
                Deactivate(g);
            }
        }

        static void Activate(GameObject g)
        {
            foreach (Component c in g.components.ToList())
            {
                if (!g.activeInHierarchy)
                {
                    return;
                }
                if (!c.awoken)
                {
                    Wake(c);
                }
                else if (c.IsEnabled)
                {
                    c.Enabled();
                }
            }
            foreach (Transform child in g.transform.children.ToList())
            {
                if (child.gameObject.activeSelf && g.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToList())
            {
                if (c.awoken && c.IsEnabled)
                {
                    c.Disabled();
                }
            }
            foreach (Transform child in g.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        static void DestroyNow(Object o)
        {
            GameObject g = o as GameObject;
            if (o.destroyed)
            {
                return;
            }
            if (g == null)
            {
                Component c = (Component)o;
                if (c.awoken && c.IsEnabled && c.gameObject.activeInHierarchy)
                {
                    c.Disabled();
                }
                if (c.awoken && c is MonoBehaviour)
                {
                    Send((MonoBehaviour)c, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            if (g.activeInHierarchy && !Quiet(g))
            {
                Deactivate(g);
            }
            if (g.transform.parent != null)
            {
                g.transform.parent.children.Remove(g.transform);
                g.transform.parentTransform = null;
            }
            Bury(g);
        }

        static void Bury(GameObject g)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken))
            {
                Send(b, "OnDestroy");
            }
            foreach (Component c in g.components)
            {
                c.destroyed = true;
            }
            g.destroyed = true;
            objects.Remove(g);
            foreach (Transform child in g.transform.children.ToList())
            {
                Bury(child.gameObject);
            }
        }

        // ---------------------------------------------------------------- cloning

        /// <summary>
        /// Clones the whole hierarchy with every serialized field; references into the original
        /// hierarchy point at their clones, references to assets stay.
        /// </summary>
        internal static T Clone<T>(T original, Action<Transform> place) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component)
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }
            building = wasBuilding;
            if (place != null)
            {
                place(clone.transform);
            }
            if (clone.activeSelf)
            {
                HierarchyChanged(clone, true);
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag };
            if (!source.activeSelf)
            {
                g.SetActive(false);
            }
            map[source] = g;
            if (source.transform is RectTransform)
            {
                g.AddComponent<RectTransform>();
            }
            map[source.transform] = g.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = g;
                g.components.Add(copy);
                map[c] = copy;
            }
            if (parent != null)
            {
                g.transform.parentTransform = parent;
                parent.children.Add(g.transform);
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, g.transform, map);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (serialized && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(to, MapValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is UnityEventBase)
            {
                return ((UnityEventBase)value).Rebound(target =>
                {
                    Object mapped;
                    return target is Object && map.TryGetValue((Object)target, out mapped) ? mapped : target;
                });
            }
            // Lists are rebuilt with remapped items, but arrays and instances of nested
            // serializable classes come back as the same object, so the clone shares them with the
            // original, unlike Unity's Instantiate, which gives the clone its own copies.
            if (value is IList && !(value is Array))
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    list.Add(MapValue(item, map));
                }
                return list;
            }
            return value;
        }

        // ---------------------------------------------------------------- 2D triggers

        static void Triggers()
        {
            // Colliders under one root move as one body and do not touch each other.
            List<Collider2D> colliders = Live<Collider2D>();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Overlapping pairs are found with no Rigidbody2D check, while Unity reports
                    // trigger contacts only when at least one side has a Rigidbody2D.
                    if (colliders[i].transform.root != colliders[j].transform.root && colliders[i].Overlaps(colliders[j]))
                    {
                        now.Add(Tuple.Create(colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var pair in now)
            {
                string message = contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Touch(pair.Item1, pair.Item2, message);
                Touch(pair.Item2, pair.Item1, message);
            }
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
            {
                Touch(pair.Item1, pair.Item2, "OnTriggerExit2D");
                Touch(pair.Item2, pair.Item1, "OnTriggerExit2D");
            }
            contacts = now;
        }

        static void Touch(Collider2D self, Collider2D other, string message)
        {
            if (self && other && self.gameObject.activeInHierarchy)
            {
                // Messages go only to scripts on the collider's own object; Unity also sends them
                // to the object that holds the attached Rigidbody2D.
                foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Send(b, message, other);
                }
            }
        }

        // ---------------------------------------------------------------- input

        /// <summary>The pointer goes down at that screen point on the next frame.</summary>
        public static void PointerDown(Vector3 screenPosition)
        {
            Input.Enqueue(screenPosition, 1);
        }

        public static void PointerMove(Vector3 screenPosition)
        {
            Input.Enqueue(screenPosition, 0);
        }

        public static void PointerUp()
        {
            Input.Enqueue(Input.mousePosition, -1);
        }

        public static void KeyDown(KeyCode key)
        {
            Input.keysDown.Add(key);
        }
    }
}
