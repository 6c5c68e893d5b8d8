// Stand-in for Unity's player loop: what the engine does between the game's scripts. It calls Awake/OnEnable
// when a component becomes active, Start before its first Update, Update/LateUpdate/FixedUpdate each frame,
// OnDisable/OnDestroy, runs coroutines and Invoke, delivers SendMessage, destroys objects at the end of the
// frame and copies object trees for Instantiate. Time is simulated: one Frame() is 1/targetFrameRate seconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        static int loading;
        static bool inEndOfFrame;

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Forget every object, coroutine and timer (a new run of the program).</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToList()) DestroyNow(gameObject);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            QuitRequested = false;
            Time.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            AudioListener.volume = 1f;
            Physics.PointedCollider = null;
            EventSystems.EventSystem.PointedObject = null;
            PixelCrushers.DialogueSystem.DialogueManager.Reset();
        }

        /// <summary>While loading, components are built without lifecycle calls, as a scene is deserialised.</summary>
        public static void BeginLoading() { loading++; }

        public static void EndLoading()
        {
            loading--;
            if (loading > 0) return;
            foreach (GameObject gameObject in LiveObjects().Where(g => g.transform.parent == null)) Refresh(gameObject);
        }

        /// <summary>Runs one frame of the game.</summary>
        public static void Frame()
        {
            Time.Advance();
            RunStarts();
            // FixedUpdate runs exactly once per frame in this stub, whereas Unity runs it as many
            // times as its fixed timestep fits into the time that has passed, which can be zero or
            // several times in one frame.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            RunCoroutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            RunDestroys();
            SceneManagement.SceneManager.LoadPending();
            RunDestroys();
            Input.EndFrame();
        }

        internal static void Register(GameObject gameObject) { objects.Add(gameObject); }

        /// <summary>The objects without a parent, in the order they were made: the host's screen starts there.</summary>
        public static List<GameObject> RootObjects() { return LiveObjects().Where(g => g.transform.parent == null).ToList(); }

        internal static List<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        internal static List<Component> LiveComponents()
        {
            return objects.Where(g => !g.destroyed).SelectMany(g => g.components).Where(c => !c.destroyed).ToList();
        }

        /// <summary>Brings the components of a tree in line with its activation: Awake, OnEnable or OnDisable.</summary>
        internal static void Refresh(GameObject gameObject)
        {
            if (loading > 0 || gameObject.destroyed) return;
            foreach (Component component in gameObject.components.ToList())
            {
                if (component.destroyed) continue;
                bool active = gameObject.activeInHierarchy;
                if (active && !component.awoken)
                {
                    component.awoken = true;
                    Call(component, "Awake");
                }
                Behaviour behaviour = component as Behaviour;
                if (behaviour == null) continue;
                bool live = gameObject.activeInHierarchy && behaviour.enabled && !component.destroyed;
                if (live && !component.enabledCalled)
                {
                    component.enabledCalled = true;
                    Call(component, "OnEnable");
                }
                else if (!live && component.enabledCalled)
                {
                    component.enabledCalled = false;
                    Call(component, "OnDisable");
                }
                if (!gameObject.activeInHierarchy && behaviour is MonoBehaviour monoBehaviour) StopCoroutines(monoBehaviour);
            }
            foreach (Transform child in gameObject.transform.children.ToList()) Refresh(child.gameObject);
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component component in LiveComponents())
                {
                    if (component is Behaviour behaviour && behaviour.awoken && !behaviour.started && behaviour.isActiveAndEnabled)
                    {
                        behaviour.started = true;
                        any = true;
                        if (Call(behaviour, "Start") is IEnumerator routine && behaviour is MonoBehaviour monoBehaviour)
                        {
                            StartCoroutine(monoBehaviour, routine);
                        }
                    }
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component component in LiveComponents())
            {
                if (component is Behaviour behaviour && behaviour.started && behaviour.isActiveAndEnabled && !behaviour.destroyed)
                {
                    Call(behaviour, message);
                }
            }
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (!methodCache.TryGetValue(key, out MethodInfo[] methods))
            {
                List<MethodInfo> found = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1));
                }
                methods = found.ToArray();
                methodCache[key] = methods;
            }
            return methods;
        }

        static object Call(Component component, string name, bool withArgument = false, object argument = null)
        {
            MethodInfo[] methods = Methods(component.GetType(), name);
            MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? methods.FirstOrDefault();
            if (method == null) return null;
            try
            {
                return method.Invoke(component, method.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Calls the named method on every MonoBehaviour of an active object, as SendMessage does.</summary>
        internal static void SendMessage(GameObject gameObject, string name, object value, SendMessageOptions options)
        {
            if (!gameObject.activeInHierarchy) return;
            bool received = false;
            foreach (Component component in gameObject.components.ToList())
            {
                if (component is MonoBehaviour && !component.destroyed && Methods(component.GetType(), name).Length > 0)
                {
                    received = true;
                    Call(component, name, true, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.finished = true;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == owner && c.stack.Contains(routine))) coroutine.finished = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => ReferenceEquals(c.owner, owner))) coroutine.finished = true;
        }

        static void Step(Coroutine coroutine)
        {
            while (true)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.finished = true;
                    return;
                }
                if (coroutine.finished) return;
                if (!moved)
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        coroutine.finished = true;
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitingFor = current;
                coroutine.readyFrame = current is WaitForEndOfFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                coroutine.resumeAt = current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                return;
            }
        }

        static bool Ready(Coroutine coroutine)
        {
            if (Time.frameCount < coroutine.readyFrame) return false;
            object waitingFor = coroutine.waitingFor;
            if (waitingFor is WaitForEndOfFrame) return inEndOfFrame;
            if (inEndOfFrame) return false;
            if (waitingFor is WaitForSeconds) return Time.time >= coroutine.resumeAt - 0.0001f;
            if (waitingFor is CustomYieldInstruction custom) return !custom.keepWaiting;
            if (waitingFor is Coroutine other) return other.finished;
            if (waitingFor is AsyncOperation operation) return operation.isDone;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.finished) continue;
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.finished = true;
                    continue;
                }
                if (Ready(coroutine)) Step(coroutine);
            }
            coroutines.RemoveAll(c => c.finished);
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(owner, new KeyValuePair<string, float>(name, Time.time + time)));
        }

        internal static void CancelInvoke(MonoBehaviour owner) { invokes.RemoveAll(i => ReferenceEquals(i.Key, owner)); }

        static void RunInvokes()
        {
            foreach (var invoke in invokes.Where(i => i.Value.Value <= Time.time + 0.0001f).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.Key != null) Call(invoke.Key, invoke.Value.Key);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var entry in destroyQueue.Where(d => d.Value <= Time.time + 0.0001f).ToList())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component component in gameObject.components.ToList()) DestroyComponent(component);
                gameObject.destroyed = true;
                gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component component)
        {
            if (component.enabledCalled)
            {
                component.enabledCalled = false;
                Call(component, "OnDisable");
            }
            if (component.awoken) Call(component, "OnDestroy");
            if (component is MonoBehaviour monoBehaviour)
            {
                StopCoroutines(monoBehaviour);
                CancelInvoke(monoBehaviour);
            }
            component.destroyed = true;
        }

        /// <summary>Destroys every root object that DontDestroyOnLoad did not keep (a scene change).</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject gameObject in LiveObjects().Where(g => g.transform.parent == null && !g.keptOnLoad)) DestroyNow(gameObject);
        }

        /// <summary>Instantiate: a deep copy of the tree whose references into the tree point into the copy.</summary>
        internal static T Copy<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return (T)original.ShallowCopy();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            loading++;
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, typeof(Component), map, 0);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            loading--;
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1).Where(c => !c.destroyed))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>
        /// As Unity's serialisation leaves them: the serialised fields of a new component that are null get an
        /// empty string, an empty list or array, or a new [Serializable] object.
        /// </summary>
        internal static void InitializeSerializedFields(object target, int depth)
        {
            for (Type type = target.GetType(); type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly || field.GetValue(target) != null) continue;
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    Type fieldType = field.FieldType;
                    object value = null;
                    if (fieldType == typeof(string)) value = "";
                    else if (fieldType.IsArray) value = Array.CreateInstance(fieldType.GetElementType(), 0);
                    else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(fieldType);
                    else if (depth < 7 && fieldType.IsClass && !fieldType.IsAbstract && !typeof(Object).IsAssignableFrom(fieldType)
                        && fieldType.IsDefined(typeof(SerializableAttribute), false) && fieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(fieldType);
                        InitializeSerializedFields(value, depth + 1);
                    }
                    if (value != null) field.SetValue(target, value);
                }
            }
        }

        static readonly object Skip = new object();

        static bool IsEngineType(Type type) { return type.Assembly == typeof(Object).Assembly; }

        static void CopyFields(object source, object target, Type stopAt, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = source.GetType(); type != null && type != stopAt && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly) continue;
                    if (!IsEngineType(type) && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = CopyValue(field.GetValue(source), field.FieldType, map, depth, IsEngineType(type));
                    if (value != Skip) field.SetValue(target, value);
                }
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, bool engineField)
        {
            if (value == null) return null;
            if (value is Object obj) return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            Type valueType = value.GetType();
            if (valueType.IsValueType || value is string) return value;
            if (depth > 10 || value is Delegate) return Skip;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(valueType.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element = CopyValue(array.GetValue(i), valueType.GetElementType(), map, depth + 1, engineField);
                    copy.SetValue(element == Skip ? null : element, i);
                }
                return copy;
            }
            if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(valueType);
                foreach (object element in (IList)value)
                {
                    object copied = CopyValue(element, valueType.GetGenericArguments()[0], map, depth + 1, engineField);
                    copy.Add(copied == Skip ? null : copied);
                }
                return copy;
            }
            if (valueType.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(valueType, true);
                CopyFields(value, copy, typeof(object), map, depth + 1);
                return copy;
            }
            return engineField ? value : Skip;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int readyFrame;
        internal float resumeAt;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }

        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
