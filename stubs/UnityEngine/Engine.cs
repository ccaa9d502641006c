// Stand-in for the game engine (Unity): the frame loop, script messages, coroutines, deferred
// destruction and instantiation. `Engine` is what the start (the host program) calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Animator.Pending> animatorEvents = new List<Animator.Pending>();
        static int serials;
        static bool loading;
        static bool inEndOfFrame;

        public static Action<string> Output = Console.WriteLine;
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static int ExceptionCount { get; private set; }

        public static void Print(string line)
        {
            Output(line);
        }

        internal static int Register(GameObject go)
        {
            objects.Add(go);
            return ++serials;
        }

        internal static void Register(Component c)
        {
            if (c is Behaviour b)
                behaviours.Add(b);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return objects.ToArray();
        }

        // The scene's root objects in the order they were made.
        public static IEnumerable<GameObject> Roots
        {
            get { return objects.Where(o => o.transform.parent == null && o.InScene).ToArray(); }
        }

        // A prefab or other asset: kept out of the scene, so it never wakes or updates.
        public static GameObject CreateAsset(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        // Objects made between BeginLoad and EndLoad wake together at EndLoad, as a loaded scene does.
        public static void BeginLoad()
        {
            loading = true;
        }

        public static void EndLoad()
        {
            loading = false;
            foreach (GameObject root in Roots)
                Refresh(root);
        }

        // Destroys the whole scene (OnDestroy runs) and clears time, input and assets.
        public static void Reset()
        {
            foreach (GameObject root in Roots)
                DestroyNow(root);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            animatorEvents.Clear();
            Resources.Clear();
            Input.Clear();
            Time.Reset();
            FrameCount = 0;
            QuitRequested = false;
            ExceptionCount = 0;
        }

        internal static void Refresh(GameObject go, bool children = true)
        {
            if (loading || go.isDestroyed)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b)
                    b.UpdateState();
            }
            if (children)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    Refresh(child.go);
            }
        }

        // One frame: Start, Update, coroutines, animation events, LateUpdate, end of frame.
        public static void Step(float deltaTime)
        {
            // Step never sends FixedUpdate or OnGUI and runs no physics, whereas Unity's player
            // loop calls FixedUpdate on enabled scripts as part of each frame, so code that relies
            // on those messages does nothing here.
            FrameCount++;
            Time.Advance(deltaTime);

            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enabledState && !b.started && !b.isDestroyed)
                {
                    b.started = true;
                    Messages.Call(b, "Start");
                }
            }
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enabledState && b.started && !b.isDestroyed)
                    Messages.Call(b, "Update");
            }
            RunCoroutines(false);
            Animator.RunEvents(Time.deltaTime);
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enabledState && b.started && !b.isDestroyed)
                    Messages.Call(b, "LateUpdate");
            }

            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            ProcessDestroys(deltaTime);
            Input.EndFrame();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.enabledState && !b.isDestroyed)
                    Messages.Call(b, "OnApplicationPause", paused);
            }
        }

        internal static void ReportException(Exception e, string where)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            ExceptionCount++;
            Print("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---------------------------------------------------------------- destruction

        internal static void DestroyLater(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed)
                return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay));
        }

        static void ProcessDestroys(float deltaTime)
        {
            var due = new List<Object>();
            for (int i = destroyQueue.Count - 1; i >= 0; i--)
            {
                float left = destroyQueue[i].Value - deltaTime;
                if (left <= 0.0f || destroyQueue[i].Value <= 0.0f)
                {
                    due.Insert(0, destroyQueue[i].Key);
                    destroyQueue.RemoveAt(i);
                }
                else
                {
                    destroyQueue[i] = new KeyValuePair<Object, float>(destroyQueue[i].Key, left);
                }
            }
            foreach (Object obj in due)
                DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed)
                return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                CollectTree(go, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                        Disable(c);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is Behaviour b && b.awoken && !c.isDestroyed)
                            Messages.Call(b, "OnDestroy");
                    }
                }
                if (go.transform.parentTransform != null)
                {
                    go.transform.parentTransform.children.Remove(go.transform);
                    go.transform.parentTransform = null;
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components)
                        Forget(c);
                    g.isDestroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c && !(obj is Transform))
            {
                Disable(c);
                if (c is Behaviour b && b.awoken)
                    Messages.Call(b, "OnDestroy");
                c.go.components.Remove(c);
                Forget(c);
            }
            else
            {
                // In this stub, destroying a Transform on its own just marks it destroyed and
                // leaves it on its object; Unity refuses to destroy a Transform component and logs
                // an error telling the caller to destroy the game object instead.
                obj.isDestroyed = true;
            }
        }

        static void Disable(Component c)
        {
            if (c is Behaviour b && b.enabledState && !b.isDestroyed)
            {
                b.enabledState = false;
                Messages.Call(b, "OnDisable");
            }
        }

        static void Forget(Component c)
        {
            c.isDestroyed = true;
            if (c is Behaviour b)
            {
                behaviours.Remove(b);
                coroutines.RemoveAll(r => r.owner == b);
            }
        }

        static void CollectTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children)
                CollectTree(child.go, all);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done)
                coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e, "coroutine of " + co.owner.GetType().Name);
                    co.stack.Clear();
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = current;
                co.resumeFrame = FrameCount + 1;
                co.yieldedAtEndOfFrame = inEndOfFrame;
                if (current is WaitForSeconds seconds)
                    co.resumeTime = Time.time + seconds.seconds;
                return;
            }
            co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.isDestroyed || !co.owner.gameObject.IsLive)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (!Ready(co, endOfFrame))
                    continue;
                Advance(co);
                if (co.done)
                    coroutines.Remove(co);
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame)
                return endOfFrame && !co.yieldedAtEndOfFrame || endOfFrame && FrameCount >= co.resumeFrame;
            if (endOfFrame || FrameCount < co.resumeFrame)
                return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.resumeTime;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case AsyncOperation operation: return operation.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool yieldedAtEndOfFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    // Script messages (Awake, Update, ...) and SendMessage, found by name as the engine does.
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
                if (found != null)
                    break;
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static void Call(Behaviour b, string name, object arg = null)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m != null)
                Invoke(b, m, arg);
        }

        internal static bool Send(Component c, string name, object arg)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null)
                return false;
            Invoke(c, m, arg);
            return true;
        }

        static void Invoke(Component target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg is string s && pt != typeof(string))
                    arg = pt.IsEnum ? Enum.Parse(pt, s, true) : Convert.ChangeType(s, pt, System.Globalization.CultureInfo.InvariantCulture);
                else if (arg != null && pt.IsPrimitive && arg.GetType() != pt)
                    arg = Convert.ChangeType(arg, pt);
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                // A message method that returns an IEnumerator, such as a Start written as a
                // coroutine, is only called here and the returned enumerator is dropped, so its
                // body never runs; Unity starts such a message method as a coroutine.
                m.Invoke(target, args);
            }
            catch (Exception e)
            {
                Engine.ReportException(e, target.GetType().Name + "." + m.Name);
            }
        }
    }

    // Instantiate: copies an object, its children and components; serialized fields are copied and
    // references into the copied hierarchy point at the copies.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool hasParent, bool worldPositionStays)
        {
            if (ReferenceEquals(original, null))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
                return original;

            GameObject source = original is GameObject g ? g : ((Component)original).go;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component c)
                    CopyFields(c, pair.Value, c.GetType(), map);
            }

            Transform t = copy.transform;
            if (hasParent && parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
                if (worldPositionStays)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            else
            {
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }
            Engine.Refresh(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.activeSelfValue = source.activeSelfValue;
            copy.layer = source.layer;
            if (source.transform is RectTransform)
                copy.transform.ReplaceWith(new RectTransform());
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.isDestroyed)
                    continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                Engine.Register(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.go, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
                        continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    if (IsSerializable(f.FieldType))
                        list.Add(f);
                }
            }
            cached = list.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(type))
                f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
                return null;
            if (value is Object uo)
                return map.TryGetValue(uo, out Object mapped) ? mapped : uo;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
                return value;
            if (value is AnimationCurve curve)
                return new AnimationCurve(curve.keys);
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine")
                return value;
            object result = t.IsValueType ? value : Activator.CreateInstance(t, true);
            CopyFields(value, result, t, map);
            return result;
        }
    }
}
