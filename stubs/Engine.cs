// Stand-in for Unity's player loop, and the calls a host makes of it: register and load scenes, make
// prefabs, step frames, set input, keep PlayerPrefs in a file and reset between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Engine
    {
        /// <summary>
        /// Each Step moves time on by exactly one thirtieth of a second, unlike Unity, whose frame
        /// time varies from frame to frame.
        /// </summary>
        public const float FrameTime = 1f / 30;
        public static float time { get; private set; }
        static int frame;

        public static int screenWidth = 800, screenHeight = 600;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static bool mouseButton;
        public static bool pointerOverUI;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object owner, float at, Action call)> scheduled = new List<(Object, float, Action)>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string sceneToLoad;
        /// <summary>While a scene or a prefab is built its objects wait for their Awake.</summary>
        internal static bool building;

        public class AnimationEvent
        {
            public string parameter;
            public int value;
            public float delay;
            public string message;
        }

        /// <summary>Every live object of the scene, children included, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToList(); } }

        public static void Reset()
        {
            foreach (GameObject o in objects)
            {
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
            }
            objects.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            scheduled.Clear();
            scenes.Clear();
            sceneToLoad = null;
            time = 0;
            frame = 0;
            axes.Clear();
            mouseButton = pointerOverUI = false;
            platform = RuntimePlatform.LinuxPlayer;
            PlayerPrefs.DeleteAll();
            UnityEngine.Random.generator = new System.Random(1);
            UnityEngine.Advertisements.Advertisement.ready = false;
            Physics2D.Reset();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Builds a prefab: an asset that belongs to no scene and gets no messages until copied.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            bool was = building;
            building = true;
            GameObject root = build();
            building = was;
            foreach (Transform t in Tree(root.transform))
            {
                t.gameObject.isAsset = true;
                objects.Remove(t.gameObject);
            }
            return root;
        }

        public static void AddAnimationEvent(Animator animator, AnimationEvent e) { animator.events.Add(e); }

        public static void SetAdReady(bool ready) { UnityEngine.Advertisements.Advertisement.ready = ready; }

        /// <summary>Completes a purchase on the store's button, as a paid store would.</summary>
        public static void CompletePurchase(IAPButton button, string productId)
        {
            button.onPurchaseComplete.Invoke(new Product { definition = new ProductDefinition { id = productId } });
        }

        public static Vector3? DrawnAt(SpriteRenderer renderer) { return renderer.drawnAt; }

        public static void LoadPrefs(string path)
        {
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) PlayerPrefs.values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }

        public static void SavePrefs(string path)
        {
            File.WriteAllLines(path, PlayerPrefs.values.Select(p => p.Key + "\t" + p.Value));
        }

        /// <summary>Loads a scene now, as the player does at its start.</summary>
        public static void LoadScene(string name)
        {
            sceneToLoad = name;
            LoadPending();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
        }

        public static void Step()
        {
            frame++;
            time += FrameTime;
            StartDue();
            Physics2D.Step();
            ForEachScript(s => Message(s, "Update"));
            foreach (Coroutine c in coroutines.ToList())
                if (coroutines.Contains(c) && frame >= c.wakeFrame && time + 1e-4f >= c.wakeTime)
                    Advance(c);
            foreach (var s in scheduled.Where(s => time + 1e-4f >= s.at).ToList())
            {
                scheduled.Remove(s);
                if (!s.owner.destroyed) s.call();
            }
            ForEachScript(s => Message(s, "LateUpdate"));
            Render();
            DestroyPending();
            LoadPending();
        }

        static void StartDue()
        {
            while (true)
            {
                var due = Scripts().Where(s => !s.started).ToList();
                if (due.Count == 0) return;
                foreach (MonoBehaviour s in due)
                {
                    s.started = true;
                    Message(s, "Start");
                }
            }
        }

        static void Render()
        {
            Camera.current = Camera.main;
            ForEachScript(s => { if (s.GetComponent<Renderer>() is Renderer r && r.isVisible) Message(s, "OnWillRenderObject"); });
            foreach (SpriteRenderer r in Live<SpriteRenderer>())
                r.drawnAt = r.isVisible ? r.transform.position : (Vector3?)null;
            ForEachScript(s => Message(s, "OnRenderObject"));
            Camera.current = null;
        }

        /// <summary>The components of type T on the active objects of the scene that are not being destroyed.</summary>
        internal static List<T> Live<T>() where T : Component
        {
            return objects.Where(o => o.alive).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        /// <summary>The enabled scripts of live objects that have woken.</summary>
        static List<MonoBehaviour> Scripts()
        {
            return Live<MonoBehaviour>().Where(s => s.enabled && s.awoken).ToList();
        }

        static void ForEachScript(Action<MonoBehaviour> call)
        {
            foreach (MonoBehaviour s in Scripts())
                if (s.started && !s.destroyed && s.enabled && s.gameObject.alive) call(s);
        }

        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (o is GameObject go) Remove(go);
                else if (o is Component c && !c.destroyed)
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
            }
        }

        static void Remove(GameObject go)
        {
            if (go.destroyed) return;
            go.transform.parent = null;
            foreach (Transform t in Tree(go.transform))
            {
                foreach (Component c in t.gameObject.components)
                {
                    if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Message(c, "OnDestroy");
                    c.destroyed = true;
                }
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
        }

        static void LoadPending()
        {
            if (sceneToLoad == null) return;
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject root in objects.Where(o => o.transform.parent is null && !o.keepOnLoad).ToList())
                Remove(root);
            building = true;
            scenes[name]();
            building = false;
            foreach (GameObject root in objects.Where(o => o.transform.parent is null).ToList())
                AwakeTree(root);
        }

        static IEnumerable<Transform> Tree(Transform root)
        {
            yield return root;
            foreach (Transform child in root.children.ToList())
                foreach (Transform t in Tree(child)) yield return t;
        }

        /// <summary>Wakes the scripts of an object's active part that have not woken yet, parents first.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (building || go.isAsset || go.destroyed || !go.activeInHierarchy) return;
            foreach (MonoBehaviour s in go.components.OfType<MonoBehaviour>().ToList())
                if (!s.awoken && go.activeInHierarchy)
                {
                    s.awoken = true;
                    Message(s, "Awake");
                }
            foreach (Transform child in go.transform.children.ToList())
                AwakeTree(child.gameObject);
        }

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a script's method by name, private ones too, if it has one.</summary>
        internal static void Message(Component target, string name, params object[] args)
        {
            MethodInfo m;
            if (!methods.TryGetValue((target.GetType(), name), out m))
            {
                for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[(target.GetType(), name)] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Schedule(Object owner, float delay, Action call) { scheduled.Add((owner, time + delay, call)); }

        internal static void Advance(Coroutine c)
        {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, a nested
            // IEnumerator or Coroutine included, resumes it on the next frame, whereas Unity waits
            // for a yielded coroutine to finish.
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.wakeFrame = frame + 1;
            c.wakeTime = wait == null ? 0 : time + wait.seconds;
        }

        /// <summary>Instantiate: copies the whole tree; references into it point at the copies.</summary>
        internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool was = building;
            building = true;
            GameObject copy = CopyTree(source.transform, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            building = was;
            AwakeTree(copy);
            return map[original];
        }

        static GameObject CopyTree(Transform source, Dictionary<Object, Object> map)
        {
            GameObject s = source.gameObject;
            GameObject copy = source is RectTransform ? new GameObject(s.name, typeof(RectTransform)) : new GameObject(s.name);
            copy.tag = s.tag;
            copy.layer = s.layer;
            copy.activeSelf_ = s.activeSelf_;
            map[s] = copy;
            map[source] = copy.transform;
            foreach (Component c in s.components)
                if (!(c is Transform))
                {
                    Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(made);
                    map[c] = made;
                }
            foreach (Transform child in source.children)
                CopyTree(child, map).transform.parent = copy.transform;
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!(o is null)) return map.TryGetValue(o, out Object c) ? c : o;
            // A UnityEvent field becomes a new, empty event, so the copy has none of the
            // original's listeners, whereas Unity carries an event's persistent listeners over to
            // the clone.
            if (value is UnityEventBase) return Activator.CreateInstance(value.GetType());
            if (value is Object[] array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array[i], map), i);
                return copy;
            }
            // Any other value, including lists and arrays of non-Object elements, is shared with
            // the original rather than copied, unlike Unity, which gives the clone its own
            // serialized arrays and lists.
            return value;
        }
    }
}
