// Stand-in for the Unity player loop: sends the scripts' messages, runs frames and coroutines, loads scenes,
// copies prefabs, and takes the host's input. Its public members are what a host needs to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        internal static HashSet<int> buttons = new HashSet<int>(), nextButtons = new HashSet<int>();
        internal static string activeScene = "", pendingScene;
        internal static double time;
        static int frame;

        /// <summary>True while a coroutine is running.</summary>
        public static bool busy { get { return coroutines.Exists(c => !c.done); } }

        public static void Press(KeyCode key) { nextKeys.Add(key); }

        public static void Click(int button) { nextButtons.Add(button); }

        public static void AddScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Takes an object out of the scene, as a prefab asset: Find does not see it and it gets no messages.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.prefab = true;
            Refresh(go);
        }

        public static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            keys.Clear(); nextKeys.Clear(); buttons.Clear(); nextButtons.Clear();
            PlayerPrefs.values.Clear();
            activeScene = ""; pendingScene = null;
            time = 0;
            Application.quitRequested = false;
            Application.lastOpenedURL = null;
        }

        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            keys = nextKeys; nextKeys = new HashSet<KeyCode>();
            buttons = nextButtons; nextButtons = new HashSet<int>();
            foreach (MonoBehaviour b in Live())
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Live()) if (b.live) Send(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.frame != frame && c.Ready()) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in Live()) if (b.live) Send(b, "OnGUI");
            if (pendingScene != null) LoadNow();
        }

        static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && go.InScene && !go.kept) Destroy(go);
            }
            activeScene = name;
            // A name with no builder still destroys the current scene's objects and becomes the
            // active scene here, whereas Unity logs an error and keeps the current scene loaded.
            if (scenes.TryGetValue(name, out Action builder)) builder();
            // Send looks only for methods without parameters, so a script's OnLevelWasLoaded(int
            // level), the form Unity calls, gets no message here.
            foreach (MonoBehaviour b in Live()) Send(b, "OnLevelWasLoaded");
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components) if (c is MonoBehaviour b && b.live) list.Add(b);
            }
            return list;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(Component target, string message)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, message)] = m;
            }
            if (m == null) return;
            try
            {
                // A message method that returns IEnumerator, such as a coroutine Start, is invoked
                // but its iterator is dropped, so its body never runs, whereas Unity runs it as a
                // coroutine.
                m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        /// <summary>Sends Awake, OnEnable and OnDisable to the behaviours under go whose active state changed.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                bool live = !b.destroyed && go.InScene && go.activeInHierarchy;
                if (live && !b.live)
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Send(b, "Awake");
                        if (b.destroyed || !go.activeInHierarchy) continue;
                    }
                    b.live = true;
                    Send(b, "OnEnable");
                }
                else if (!live && b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        /// <summary>
        /// Destruction takes effect at once and no OnDestroy is sent, whereas Unity destroys at the
        /// end of the frame and sends OnDestroy.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (Component c in go.components.ToArray()) Destroy(c);
                go.destroyed = true;
                objects.Remove(go);
                go.transform.SetParent(null);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b && b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
            }
            else obj.destroyed = true;
        }

        // Instantiate copies the object tree with its components; references into the tree point at the copies,
        // and [Serializable] plain objects are copied.
        internal static T Instantiate<T>(T original, Vector3 position) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
            }
            copy.transform.position = position;
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            // The copy keeps the source's name, whereas Unity appends "(Clone)".
            GameObject copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied, private ones included, whereas Unity's
                    // Instantiate copies only serialized fields.
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false)) return value;
            object plain = RuntimeHelpers.GetUninitializedObject(value.GetType());
            map[value] = plain;
            CopyFields(value, plain, value.GetType(), map);
            return plain;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.frame = frame;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
                c.waitFor = c.routine.Current;
                if (c.waitFor is WaitForSeconds w) c.wakeAt = time + w.seconds - 1e-6;
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.Log(e);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal double wakeAt;
        internal int frame;
        internal bool done;

        // A coroutine ends with its object; it resumes on the next frame, after its wait, or when its request is done.
        internal bool Ready()
        {
            if (!owner.live)
            {
                done = true;
                return false;
            }
            if (waitFor is WaitForSeconds) return Engine.time >= wakeAt;
            if (waitFor is WWW www) www.Wait();
            // Any other yielded value, including a Coroutine, resumes on the next frame, whereas
            // Unity waits for a yielded Coroutine to finish.
            return true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
