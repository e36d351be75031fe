// Stand-in for the Unity engine: the frame loop, messages, coroutines, invokes, time, input,
// cursor, scenes and resources. Engine is the stand-in's own: the start program and the tests
// run frames and clear the engine through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The fixed frame step, exact in binary so that waits end on whole frames.</summary>
        public const float deltaTime = 1f / 64;
        internal static int frameCount { get; private set; }
        public static IReadOnlyList<GameObject> allObjects => objects;

        internal static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<(Object target, float due)> destroys = new List<(Object, float)>();
        internal static string pendingScene;

        public static void reset()
        {
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingScene = null;
            frameCount = 0;
            Input.keysHeld.Clear();
            Input.keysReleased.Clear();
            Input.mouseX = Input.mouseY = 0;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Application.hasQuit = false;
            SceneManager.scenes.Clear();
            Resources.assets.Clear();
        }

        /// <summary>
        /// One frame: a pending scene load, waking new behaviours, Start, Update, due invokes and
        /// coroutines, then destroys. Keys released and mouse motion count for this frame only.
        /// </summary>
        public static void runFrame()
        {
            frameCount++;
            if (pendingScene != null)
            {
                loadScene();
            }
            List<MonoBehaviour> running = runningBehaviours();
            foreach (MonoBehaviour behaviour in running.Where(b => !b.awoken))
            {
                enable(behaviour);
            }
            foreach (MonoBehaviour behaviour in runningBehaviours().Where(b => !b.started && b.enabled))
            {
                behaviour.started = true;
                send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in runningBehaviours().Where(b => b.started && b.enabled))
            {
                send(behaviour, "Update");
            }
            foreach (var call in invokes.Where(call => call.due <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed)
                {
                    guard(() => method(call.owner.GetType(), call.method).Invoke(call.owner, null));
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.done && !coroutine.owner.destroyed && coroutine.frame < frameCount && (coroutine.waitUntil == null || coroutine.waitUntil()))
                {
                    step(coroutine);
                }
            }
            coroutines.RemoveAll(coroutine => coroutine.done || coroutine.owner.destroyed);
            foreach (var entry in destroys.Where(entry => entry.due <= Time.time).ToList())
            {
                destroys.Remove(entry);
                destroyNow(entry.target);
            }
            Input.keysReleased.Clear();
            Input.mouseX = Input.mouseY = 0;
        }

        static List<MonoBehaviour> runningBehaviours() =>
            objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        static void loadScene()
        {
            foreach (GameObject root in objects.Where(go => go.transform.parent == null && !go.keptOnLoad).ToList())
            {
                destroyNow(root);
            }
            string name = pendingScene;
            pendingScene = null;
            SceneManager.scenes[name]();
        }

        /// <summary>Awake once, then OnEnable when enabled.</summary>
        internal static void enable(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                send(behaviour, "Awake");
            }
            if (behaviour.enabled)
            {
                send(behaviour, "OnEnable");
            }
        }

        /// <summary>Calls a message by name, private ones and those of base classes included.</summary>
        static void send(MonoBehaviour behaviour, string message)
        {
            MethodInfo found = method(behaviour.GetType(), message);
            if (found != null)
            {
                guard(() => found.Invoke(behaviour, null));
            }
        }

        static MethodInfo method(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                MethodInfo found = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>As the engine does, an exception in a script is logged and the frame goes on.</summary>
        static bool guard(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException ? e.InnerException : e;
                Console.Error.WriteLine($"{cause.GetType().Name}: {cause.Message}");
                return false;
            }
        }

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, root = routine };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            step(coroutine);
            return coroutine;
        }

        internal static void stopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.root == routine))
            {
                coroutine.done = true;
            }
        }

        internal static void stopCoroutines(MonoBehaviour owner) => coroutines.ForEach(c => c.done |= c.owner == owner);

        /// <summary>Runs a coroutine to its next yield; a yielded IEnumerator runs inside it. An exception ends it.</summary>
        static void step(Coroutine coroutine)
        {
            coroutine.frame = frameCount;
            coroutine.waitUntil = null;
            while (coroutine.stack.Count > 0)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved = false;
                if (!guard(() => moved = top.MoveNext()))
                {
                    break;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator inner:
                        coroutine.stack.Push(inner);
                        continue;
                    case WaitForSeconds wait:
                        float due = Time.time + wait.seconds;
                        coroutine.waitUntil = () => Time.time >= due;
                        return;
                    case WaitUntil wait:
                        coroutine.waitUntil = wait.predicate;
                        return;
                    case Coroutine other:
                        coroutine.waitUntil = () => other.done;
                        return;
                    default:
                        return;
                }
            }
            coroutine.done = true;
        }

        internal static void invoke(MonoBehaviour owner, string methodName, float delay) =>
            invokes.Add((owner, methodName, Time.time + delay));

        internal static void cancelInvoke(MonoBehaviour owner, string methodName) =>
            invokes.RemoveAll(call => call.owner == owner && call.method == methodName);

        internal static void destroyLater(Object target, float delay) => destroys.Add((target, Time.time + delay));

        static void destroyNow(Object target)
        {
            if (target is GameObject gameObject)
            {
                foreach (GameObject go in gameObject.tree().ToList())
                {
                    go.destroyed = true;
                    go.components.ForEach(component => component.destroyed = true);
                    objects.Remove(go);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
            }
            else if (target is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waitUntil;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/64 second here, whereas in Unity deltaTime is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime => Engine.deltaTime;
        public static float time => Engine.frameCount * Engine.deltaTime;
    }

    /// <summary>
    /// Only these nine keys exist in this stub, while Unity's KeyCode defines many more.
    /// </summary>
    public enum KeyCode { A, D, E, F, I, S, W, LeftShift, Escape }

    /// <summary>Fed by the start program and the tests.</summary>
    public static class Input
    {
        public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static HashSet<KeyCode> keysReleased = new HashSet<KeyCode>();
        public static float mouseX, mouseY;

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysReleased.Contains(key);

        /// <summary>
        /// Horizontal and Vertical jump straight to -1, 0 or 1 here, where Unity's default axes
        /// ease toward those values. An axis name not listed here gives 0, where Unity throws an
        /// ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Horizontal" => (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0),
            "Vertical" => (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0),
            "Mouse X" => mouseX,
            "Mouse Y" => mouseY,
            _ => 0,
        };
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>Records that the game asked to quit.</summary>
        public static bool hasQuit;
        /// <summary>
        /// This only sets the flag, whereas Unity's Quit closes a built player and is ignored in
        /// the editor.
        /// </summary>
        public static void Quit() => hasQuit = true;
    }

    public static class LayerMask
    {
        /// <summary>
        /// Only UI maps to a layer here; every other name gives -1, even built-in ones such as
        /// Default, which is 0 in Unity.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "UI" ? 5 : -1;
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Engine data: the object leaves the scene and is kept under the path.</summary>
        public static void register(string path, GameObject asset)
        {
            foreach (GameObject go in asset.tree())
            {
                Engine.objects.Remove(go);
            }
            assets[path] = asset;
        }

        public static Object Load(string path) => assets.TryGetValue(path, out Object asset) ? asset : null;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here, whereas in Unity adding a component with this attribute also
        /// adds the required one.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Engine data: the code that builds the scene of that name.</summary>
        public static void registerScene(string name, Action build) => scenes[name] = build;

        /// <summary>At the start of the next frame the old scene goes and this one is built.</summary>
        public static void LoadScene(string name) => Engine.pendingScene = name;
    }
}
