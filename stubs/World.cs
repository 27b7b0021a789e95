// Stand-in for the engine's core: the objects in play, their life-cycle messages (found by name
// with reflection, as the engine does), Instantiate, Destroy, scene loading and the frame loop
// that the host calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cysharp.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// FixedUpdate runs exactly once per frame, because a frame is one fixed step, whereas Unity
    /// runs it zero or more times per frame. A coroutine's yielded value is never read, so every
    /// step, even after WaitForSeconds or a nested routine, resumes on the next frame, unlike
    /// Unity. Instantiate places the copy at the original's local position taken as a world
    /// position, with identity rotation, where Unity keeps the original's world position and
    /// rotation. It remaps only fields that hold an object or an array of objects, not the lists
    /// and nested data that Unity's serializer also remaps.
    /// </summary>
    public static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, long frame)> coroutines = new List<(MonoBehaviour, IEnumerator, long)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static string pendingScene;
        private static AsyncOperation pendingOperation;

        public const float FrameTime = 0.02f;

        /// <summary>Frames run so far.</summary>
        public static long Frame { get; private set; }

        /// <summary>Game time in seconds: Frame times FrameTime.</summary>
        public static double Now => Frame * (double)FrameTime;

        /// <summary>Set by Application.Quit; the host stops reading commands.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Every object in play, children too, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(go => !go.destroyed);

        internal static IEnumerable<Component> Components() => components.Where(c => !c.destroyed).ToArray();

        private static IEnumerable<MonoBehaviour> Behaviours() => Components().OfType<MonoBehaviour>();

        /// <summary>One frame: FixedUpdate, physics, Update, coroutines, UniTask, LateUpdate, destroys.</summary>
        public static void Step()
        {
            Frame++;
            Input.BeginFrame();
            StartDue();
            Broadcast("FixedUpdate");
            Physics2D.Step();
            StartDue();
            Broadcast("Update");
            RunCoroutines();
            UniTaskScheduler.Run();
            Broadcast("LateUpdate");
            FlushDestroys();
            LoadPendingScene();
            FlushDestroys();
            Input.EndFrame();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            long frames = (long)Math.Round(seconds / FrameTime);
            for (long i = 0; i < frames && !QuitRequested; i++)
                Step();
        }

        /// <summary>Destroys everything, kept objects too, and starts time again at 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                    DestroyNow(go);
            }
            objects.Clear();
            components.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            pendingScene = null;
            pendingOperation = null;
            UniTaskScheduler.Clear();
            Physics2D.Clear();
            Input.Clear();
            Random.InitState(0);
            SceneManager.activeScene = default;
            Localization.Settings.LocalizationSettings.SelectedLocale = Localization.Settings.LocalizationSettings.AvailableLocales.Locales[0];
            QuitRequested = false;
            Frame = 0;
        }

        private static void StartDue()
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.started && behaviour.awoken && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                    Send(behaviour, message);
            }
        }

        /// <summary>Calls the most derived method of that name, private ones included.</summary>
        internal static void Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), message);
            if (method == null)
                return;

            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"exception in {behaviour.GetType().Name}.{message}: {e.InnerException}");
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found))
                return found;

            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                if (found != null)
                    break;
            }
            messages[(type, message)] = found;
            return found;
        }

        /// <summary>A behaviour coming into play: Awake once, then OnEnable if it is enabled.</summary>
        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                Enable(behaviour);
        }

        internal static void Enable(MonoBehaviour behaviour)
        {
            if (behaviour.onEnableCalled || behaviour.destroyed)
                return;
            behaviour.onEnableCalled = true;
            Send(behaviour, "OnEnable");
        }

        internal static void Disable(MonoBehaviour behaviour)
        {
            if (!behaviour.onEnableCalled)
                return;
            behaviour.onEnableCalled = false;
            Send(behaviour, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && go.activeInHierarchy)
                    Awaken(behaviour);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                    Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                    Disable(behaviour);
            }
            foreach (Transform child in go.transform.children.ToArray())
                Deactivate(child.gameObject);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is not null && !obj.destroyed && !pendingDestroy.Contains(obj))
                pendingDestroy.Add(obj);
        }

        private static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;

            if (obj is GameObject go)
            {
                Deactivate(go);
                MarkDestroyed(go);
                go.transform.SetParent(null);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    Disable(behaviour);
                    EndBehaviour(behaviour);
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                MarkDestroyed(child.gameObject);

            foreach (Component component in go.components)
            {
                if (component is MonoBehaviour behaviour)
                    EndBehaviour(behaviour);
                component.destroyed = true;
            }
            go.destroyed = true;
            objects.RemoveAll(o => ReferenceEquals(o, go));
            components.RemoveAll(c => ReferenceEquals(c.gameObject, go));
        }

        private static void EndBehaviour(MonoBehaviour behaviour)
        {
            if (behaviour.awoken)
                Send(behaviour, "OnDestroy");
            behaviour.destroyCancellation?.Cancel();
        }

        internal static void AddCoroutine(MonoBehaviour owner, IEnumerator routine) => coroutines.Add((owner, routine, Frame));

        private static void RunCoroutines()
        {
            foreach (var entry in coroutines.ToArray())
            {
                if (entry.frame == Frame)
                    continue;

                coroutines.Remove(entry);
                if (entry.owner == null || !entry.owner.gameObject.activeInHierarchy)
                    continue;
                if (entry.routine.MoveNext())
                    coroutines.Add((entry.owner, entry.routine, Frame));
            }
        }

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingOperation = operation;
        }

        /// <summary>Loads a requested scene at the end of the frame, once its activation is allowed.</summary>
        private static void LoadPendingScene()
        {
            if (pendingScene == null || (pendingOperation != null && !pendingOperation.allowSceneActivation))
                return;

            string name = pendingScene;
            AsyncOperation operation = pendingOperation;
            pendingScene = null;
            pendingOperation = null;

            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.kept)
                    DestroyNow(go);
            }
            SceneManager.Build(name);
            if (operation != null)
                operation.isDone = true;
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, copies, null);

            foreach (Object made in copies.Values.ToArray())
            {
                if (made is Component component && made is not Transform)
                    Remap(component, copies);
            }

            if (source.activeSelf)
            {
                copy.SetActiveQuietly(false);
                copy.SetActive(true);
            }
            return copies[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies, Transform parent)
        {
            var copy = new GameObject(source.name, source.activeSelf && parent != null) { tag = source.tag, layer = source.layer };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;

            foreach (Component component in source.components)
            {
                if (component is Transform)
                    continue;

                var made = (Component)component.CloneShallow();
                made.OnCloned();
                copy.Attach(made);
                copies[component] = made;
            }

            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copies, copy.transform);

            return copy;
        }

        /// <summary>Points the copy's references into the copied hierarchy at the copies.</summary>
        private static void Remap(Component component, Dictionary<Object, Object> copies)
        {
            for (Type t = component.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Object obj && copies.TryGetValue(obj, out Object made))
                    {
                        field.SetValue(component, made);
                    }
                    else if (value is Object[] array)
                    {
                        var remapped = (Object[])array.Clone();
                        for (int i = 0; i < remapped.Length; i++)
                        {
                            if (remapped[i] is not null && copies.TryGetValue(remapped[i], out Object element))
                                remapped[i] = element;
                        }
                        field.SetValue(component, remapped);
                    }
                }
            }
        }
    }
}
