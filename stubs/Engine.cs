// Stand-in for the Unity player's runtime: the frame loop, the lifecycle calls Unity makes on
// scripts (Awake, Start, Update, OnMouseDown/Drag/Up, OnDestroy), coroutines, Instantiate and
// Destroy, scene loading (SceneManager), Time and Input. It is not Unity and renders nothing; the
// host (example/) registers the scenes, feeds the input and steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static double time;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        // Kept across Reset: a store answers the process, not a scene.
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frames;
        static string sceneToLoad;
        static bool loading;
        static GameObject mouseTarget;

        class Routine
        {
            public Behaviour owner;
            public IEnumerator body;
            public double resumeAt;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        internal static void LoadScene(string name) => sceneToLoad = name;

        /// <summary>An object that belongs to no scene: no lifecycle calls, no hits, kept across loads.</summary>
        public static GameObject Asset(string name)
        {
            var asset = new GameObject(name);
            asset.asset = true;
            return asset;
        }

        public static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.isAsset).ToList();

        /// <summary>The components of the scene's active objects, which Unity's searches and frames see.</summary>
        internal static IEnumerable<Component> ActiveComponents() => SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components);

        internal static void AtNextFrame(Action action) => nextFrame.Add(action);

        /// <summary>The mouse in screen pixels, button 0 pressed or released, for the next frame.</summary>
        public static void MouseInput(Vector3 position, bool down, bool up)
        {
            Input.mousePosition = position;
            Input.down = down;
            Input.up = up;
            Input.held = down || (Input.held && !up);
        }

        public static void KeyInput(KeyCode key) => Input.key = key;

        /// <summary>Clears every object, routine, scene and input; the player's preferences stay.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
            {
                Kill(g);
            }
            destroyQueue.Clear();
            routines.Clear();
            scenes.Clear();
            sceneToLoad = null;
            mouseTarget = null;
            frames = 0;
            time = 0;
            MouseInput(Vector3.zero, false, false);
            Input.key = null;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.quitRequested = false;
        }

        /// <summary>One frame: Start, the host's input, mouse messages, Update, coroutines, then
        /// the deferred destroys and scene load.</summary>
        public static void Frame(Action input = null)
        {
            frames++;
            time = frames * (double)FrameTime;
            foreach (Action action in nextFrame.ToArray())
            {
                nextFrame.Remove(action);
                action();
            }
            foreach (Behaviour b in Behaviours().Where(b => !b.started))
            {
                if (Ready(b) && b.awoken)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            input?.Invoke();
            SendMouseMessages();
            foreach (Behaviour b in Behaviours().Where(b => b.started))
            {
                if (Ready(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!Ready(r.owner))
                {
                    routines.Remove(r);
                }
                else if (time >= r.resumeAt - 1e-6 && !Step(r))
                {
                    routines.Remove(r);
                }
            }
            EndFrame();
        }

        static List<Behaviour> Behaviours() =>
            ActiveComponents().OfType<Behaviour>().ToList();

        static bool Ready(Behaviour b) => Object.Alive(b) && b.enabled && b.gameObject.activeInHierarchy;

        static void SendMouseMessages()
        {
            if (Input.down)
            {
                Camera camera = Camera.main;
                Collider2D hit = camera == null ? null : Physics2D.HitAt(camera.ScreenToWorldPoint(Input.mousePosition));
                mouseTarget = hit == null ? null : hit.gameObject;
                Send("OnMouseDown");
            }
            else if (Input.held)
            {
                Send("OnMouseDrag");
            }
            if (Input.up)
            {
                Send("OnMouseUp");
                mouseTarget = null;
            }
        }

        static void Send(string message)
        {
            if (mouseTarget)
            {
                foreach (MonoBehaviour b in mouseTarget.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (Object.Alive(b))
                    {
                        Call(b, message);
                    }
                }
            }
        }

        static void EndFrame()
        {
            foreach (Object o in destroyQueue.ToArray())
            {
                Kill(o);
            }
            destroyQueue.Clear();
            Input.down = Input.up = false;
            Input.key = null;
            if (sceneToLoad == null)
            {
                return;
            }
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject g in SceneObjects())
            {
                Kill(g);
            }
            routines.Clear();
            mouseTarget = null;
            // Awake waits until the whole scene is built, as when Unity loads a scene file.
            loading = true;
            scenes[name]();
            loading = false;
            foreach (GameObject g in SceneObjects())
            {
                Awaken(g);
            }
        }

        static void Kill(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray())
                {
                    Kill(child.gameObject);
                }
                g.transform.parentTransform?.children.Remove(g.transform);
                foreach (Component c in g.components.ToArray())
                {
                    Kill(c);
                }
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                if (c.awoken)
                {
                    Call(c, "OnDestroy");
                }
            }
            o.destroyed = true;
        }

        /// <summary>Awake for every component of an active scene object that has not had it.</summary>
        internal static void Awaken(GameObject g)
        {
            if (loading || g.destroyed || g.isAsset || !g.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in g.components.Where(c => !c.awoken).ToArray())
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                Awaken(child.gameObject);
            }
        }

        /// <summary>Calls a lifecycle method, private ones too; an exception is printed and the
        /// frame goes on, as Unity does.</summary>
        static void Call(Component c, string name)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = method;
            }
            try
            {
                // The returned value is dropped, so a Start or other message written as an
                // IEnumerator does not run as a coroutine in this stub, whereas Unity starts one.
                method?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void StartCoroutine(Behaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine))
            {
                routines.Add(routine);
            }
        }

        static bool Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            r.resumeAt = time + (r.body.Current is WaitForSeconds wait ? wait.seconds : FrameTime / 2);
            return true;
        }

        /// <summary>Copies the hierarchy and its components' fields; references inside it point
        /// at the copies, and each copy gets its own, empty events.</summary>
        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(original, copies);
            foreach (object o in copies.Values)
            {
                Remap(o, copies);
            }
            copy.name = original.name + "(Clone)";
            copy.transform.parentTransform = null;
            copy.transform.SetParent(parent, false);
            Awaken(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> copies)
        {
            var copy = (GameObject)original.Clone();
            copy.asset = false;
            copies[original] = copy;
            objects.Add(copy);
            foreach (Component c in original.components)
            {
                var component = (Component)c.Clone();
                component.awoken = component.started = false;
                copies[c] = component;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copies);
            }
            return copy;
        }

        static void Remap(object o, Dictionary<object, object> copies)
        {
            for (Type t = o.GetType(); t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(o);
                    if (value == null || f.FieldType.IsValueType)
                    {
                        continue;
                    }
                    if (copies.TryGetValue(value, out object copy))
                    {
                        f.SetValue(o, copy);
                    }
                    else if (value is UnityEventBase)
                    {
                        // A UnityEvent becomes a new empty one, so even persistent listeners are
                        // lost, whereas Unity's Instantiate keeps persistent ones.
                        f.SetValue(o, Activator.CreateInstance(value.GetType()));
                    }
                    else if (value is IList list && !(value is Array))
                    {
                        var items = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list)
                        {
                            items.Add(item != null && copies.TryGetValue(item, out object itemCopy) ? itemCopy : item);
                        }
                        f.SetValue(o, items);
                    }
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is always 1/60, as every Frame is one FrameTime; Unity's deltaTime is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Escape is the only key in this stub; Unity's KeyCode has many.
        /// </summary>
        Escape
    }

    public static class Input
    {
        internal static bool down, up, held;
        internal static KeyCode? key;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is ever reported in this stub; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static bool GetKeyDown(KeyCode key) => Input.key == key;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
