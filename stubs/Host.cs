// Stand-in for the Unity engine's player loop: a virtual clock of fixed frames, Awake/Start/Update
// and coroutines, the scene's objects, and Instantiate's copy rules. The host (example/, the tests)
// runs the frames; nothing waits on the real clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s of virtual time; Unity's frames vary in length and
        /// follow the real clock.
        /// </summary>
        public const float frameSeconds = 0.02f;
        internal static int frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The scene's top objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parent == null).ToList();

        public static void RunFrame()
        {
            frame++;
            Time.time = frame * frameSeconds;
            var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                if (Call(behaviour, "Start") is IEnumerator routine) StartCoroutine(behaviour, routine, null);
            }
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy)) Call(behaviour, "Update");
            foreach (var coroutine in coroutines.ToList().Where(c => c.Due)) coroutine.Step();
            coroutines.RemoveAll(c => c.done);
        }

        public static void Run(float seconds)
        {
            for (int i = 0, frames = (int)Math.Round(seconds / frameSeconds); i < frames; i++) RunFrame();
        }

        /// <summary>Destroys every object, so the next scene starts clean.</summary>
        public static void ClearScene()
        {
            // Objects are only flagged as destroyed; no OnDisable or OnDestroy runs, unlike Unity
            // when a scene unloads.
            foreach (var gameObject in objects)
            {
                gameObject.destroyed = true;
                gameObject.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
        }

        /// <summary>Holds the key down for that many frames from the next one on.</summary>
        public static void PressKey(KeyCode key, int frames = 1) => Input.Press(key, frame + 1, frame + frames);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal static void StopCoroutines(GameObject gameObject)
        {
            foreach (var coroutine in coroutines)
            {
                for (var t = coroutine.owner.transform; t != null; t = t.parent)
                    if (t == gameObject.transform) coroutine.done = true;
            }
        }

        /// <summary>Runs Awake once on each component that is now active.</summary>
        internal static void Awaken(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy) return;
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (var child in gameObject.transform.children.ToList()) Awaken(child.gameObject);
        }

        /// <summary>Calls a method by name, private ones too. Like Unity, an exception is logged and the frame goes on.</summary>
        internal static object Call(MonoBehaviour behaviour, string methodName)
        {
            var key = (behaviour.GetType(), methodName);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != null; type = type.BaseType)
                    method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            try
            {
                return method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal bool done;
        private int resumeFrame;
        private Coroutine waitFor;

        internal bool Due => !done && Host.frame >= resumeFrame && (waitFor == null || waitFor.done);

        internal void Step()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                done = true;
            }
            if (done) return;
            resumeFrame = Host.frame + 1;
            waitFor = null;
            if (routine.Current is WaitForSeconds wait)
                resumeFrame = Host.frame + Math.Max(1, (int)Math.Ceiling(wait.seconds / Host.frameSeconds - 1e-3));
            else if (routine.Current is Coroutine coroutine)
                waitFor = coroutine;
            else if (routine.Current is IEnumerator nested)
                waitFor = owner.StartCoroutine(nested);
        }
    }

    /// <summary>Instantiate's copy rules, and the never-null public arrays and Lists of Unity's serializer.</summary>
    internal static class Cloner
    {
        internal static Component NewComponent(Type type, GameObject gameObject)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = gameObject;
            foreach (var field in PublicFields(type).Where(f => f.GetValue(component) == null))
            {
                if (field.FieldType.IsArray) field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (IsList(field.FieldType)) field.SetValue(component, Activator.CreateInstance(field.FieldType));
            }
            gameObject.components.Add(component);
            return component;
        }

        internal static Object Clone(Object original)
        {
            var source = original is Component c ? c.gameObject : (GameObject)original;
            var copies = new Dictionary<Object, Object>();
            var root = CopyTree(source, null, copies);
            foreach (var pair in copies.Where(p => p.Key is Component).ToList())
            {
                // Only public fields are copied; Unity's Instantiate also copies private fields
                // marked SerializeField and the fields of Serializable classes, which here keep
                // the values their constructor gives.
                foreach (var field in PublicFields(pair.Key.GetType()).Where(f => IsCopied(f.FieldType)))
                    field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), copies));
            }
            root.name = source.name + "(Clone)";
            Host.Awaken(root);
            return copies[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { active = source.active };
            copy.transform.Attach(parent);
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
                copies[component] = NewComponent(component.GetType(), copy);
            foreach (var child in source.transform.children) CopyTree(child.gameObject, copy.transform, copies);
            return copy;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            switch (value)
            {
                case Object obj:
                    return copies.TryGetValue(obj, out var copy) ? copy : obj;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), copies), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, copies));
                    return newList;
                default:
                    return value;
            }
        }

        private static bool IsCopied(Type type) =>
            type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
            || (type.IsArray && IsCopied(type.GetElementType())) || (IsList(type) && IsCopied(type.GetGenericArguments()[0]));

        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        private static IEnumerable<FieldInfo> PublicFields(Type type) => type.GetFields(BindingFlags.Instance | BindingFlags.Public);
    }
}
