// Stand-in for Unity's player loop: the frame loop, lifecycle messages, coroutines, Invoke, end-of-frame Destroy and the trigger pass; the host drives it (headless, for this game's scripts).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private const double Epsilon = 1e-5;

        internal sealed class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double at;
            internal int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        private static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int fixedSteps;

        // Unscaled seconds per frame; the scaled step is FrameStep * Time.timeScale.
        public static float FrameStep { get; set; } = 1f / 30f;

        // All live GameObjects (not prefabs, not destroyed), active or not.
        public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(g => g.InScene).ToArray(); } }

        // One frame in Unity's order: Start, fixed steps (FixedUpdate, triggers, WaitForFixedUpdate), Update,
        // Invoke and coroutines, LateUpdate, WaitForEndOfFrame, then the objects destroyed during the frame.
        // The host's input comes between frames where Unity delivers it in Update: what it destroyed goes first.
        public static void Frame()
        {
            DestroyPending();
            Time.frameCount++;
            Input.NewFrame();
            // Every frame advances by exactly FrameStep, unlike Unity, which uses the real time
            // elapsed since the last frame.
            Time.unscaledDeltaTime = FrameStep;
            Time.unscaledTimeD += FrameStep;
            float delta = FrameStep * Time.timeScale;
            Time.deltaTime = delta;
            Time.timeD += delta;

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.enabledCalled || mb.started) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            // Runs every fixed step the scaled time calls for, with no cap, unlike Unity, where
            // Time.maximumDeltaTime limits how far one frame's time may advance and so how many
            // fixed steps it runs.
            while (Time.fixedDeltaTime > 0f && Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + Epsilon)
            {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                fixedSteps++;
                Broadcast("FixedUpdate");
                TriggerPass();
                ResumeCoroutines(c => c.waitingFor is WaitForFixedUpdate && fixedSteps > c.yieldFixedStep);
            }
            Time.deltaTime = delta;
            Broadcast("Update");
            RunInvokes();
            ResumeCoroutines(IsReadyAfterUpdate);
            Broadcast("LateUpdate");
            ResumeCoroutines(c => c.waitingFor is WaitForEndOfFrame);
            DestroyPending();
        }

        private static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        // Frames until that many unscaled seconds have passed.
        public static void Run(float seconds)
        {
            double end = Time.unscaledTimeD + seconds;
            while (Time.unscaledTimeD + Epsilon < end) Frame();
        }

        // Destroys every object (with OnDisable/OnDestroy) and clears time, FrameStep, input, registered assets and the quit request.
        public static void Reset()
        {
            // As a scene unload: every behaviour is disabled while the others still live, then all are destroyed.
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
            foreach (GameObject go in objects.ToArray()) if (go.transform.parentTransform == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            touching.Clear();
            fixedSteps = 0;
            FrameStep = 1f / 30f;
            Time.Reset();
            Input.Clear();
            Resources.Clear();
            Application.ResetState();
        }

        // Takes go (and its children) out of the running scene: no lifecycle calls, not found by FindObjectOfType;
        // Object.Instantiate(go) gives a live copy. Make the prefab before adding components, so no Awake runs.
        public static void MakePrefab(GameObject go)
        {
            if (go.transform.parentTransform != null) go.transform.SetParent(null, false);
            go.isPrefab = true;
            Refresh(go);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        // Brings a behaviour's lifecycle in line with its state: Awake on first activation, OnEnable/OnDisable
        // when it becomes (in)active, and its coroutines stop when its object leaves the active scene.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            GameObject go = mb.gameObject;
            if (!mb.awoken && go.InScene && go.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed) return;
            }
            bool live = go.InScene && go.activeInHierarchy;
            bool on = live && mb.awoken && mb.enabled;
            if (on != mb.enabledCalled)
            {
                mb.enabledCalled = on;
                Call(mb, on ? "OnEnable" : "OnDisable");
            }
            if (!live) StopCoroutines(mb, c => true);
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.owner);
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.owner);
                go.destroyed = go.transform.destroyed = true;
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                objects.Remove(go);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c) DestroyComponent(c);
            else o.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledCalled)
                {
                    mb.enabledCalled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb, r => true);
                invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
                behaviours.Remove(mb);
            }
            if (c is Collider col) colliders.Remove(col);
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.enabledCalled && mb.started) Call(mb, message);
        }

        // The most derived method of that name taking that many parameters, at any access level.
        private static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name, parameters), out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
            }
            methods[(type, name, parameters)] = found;
            return found;
        }

        // A lifecycle message: the parameterless method of that name.
        private static void Call(MonoBehaviour mb, string name) { Invoke(mb, FindMethod(mb.GetType(), name, 0), null); }

        // A message as SendMessage delivers it: the argument goes to a method that takes one, else the
        // parameterless one is called. False when the behaviour has no such method.
        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            Type type = mb.GetType();
            MethodInfo m = arg == null
                ? FindMethod(type, name, 0) ?? FindMethod(type, name, 1)
                : FindMethod(type, name, 1) ?? FindMethod(type, name, 0);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && (arg == null ? ps[0].ParameterType.IsValueType : !ps[0].ParameterType.IsInstanceOfType(arg)))
            {
                Debug.LogError("Failed to call function " + name + " of class " + type.Name + ": wrong or missing parameter.");
                return true;
            }
            Invoke(mb, m, ps.Length == 1 ? new[] { arg } : null);
            return true;
        }

        // An IEnumerator result runs as a coroutine; an exception is logged, as Unity does.
        private static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, at = Time.timeD + time, frame = Time.frameCount });
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.frame >= Time.frameCount || Time.timeD + Epsilon < i.at) continue;
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                Invoke(i.owner, m, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.gameObject.InScene || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!ReferenceEquals(co.owner, owner) || !which(co)) continue;
                co.finished = true;
                coroutines.Remove(co);
            }
        }

        private static bool IsReadyAfterUpdate(Coroutine c)
        {
            if (c.yieldFrame >= Time.frameCount) return false;
            switch (c.waitingFor)
            {
                case WaitForFixedUpdate _:
                case WaitForEndOfFrame _:
                    return false;
                case WaitForSeconds _:
                    return Time.timeD + Epsilon >= c.resumeAt;
                case Coroutine other:
                    return other.finished;
                default:
                    return true;
            }
        }

        private static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.finished && ready(co)) Step(co);
        }

        // Runs the coroutine to its next yield and records what it waits for.
        private static void Step(Coroutine co)
        {
            while (!co.finished)
            {
                if (co.stack.Count == 0)
                {
                    co.finished = true;
                    coroutines.Remove(co);
                    ResumeCoroutines(c => ReferenceEquals(c.waitingFor, co));
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.stack.Clear();
                    continue;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingFor = y;
                co.yieldFrame = Time.frameCount;
                co.yieldFixedStep = fixedSteps;
                if (y is WaitForSeconds w) co.resumeAt = Time.timeD + w.seconds;
                return;
            }
        }

        // After each fixed step: enabled colliders on active objects whose world bounds overlap get
        // OnTriggerEnter, and OnTriggerExit when they part. A pair that stops being checked (disabled,
        // deactivated, destroyed) is dropped without OnTriggerExit, as in Unity.
        private static void TriggerPass()
        {
            // Every pair of enabled colliders is tested, because there is no isTrigger flag or
            // Rigidbody here, unlike Unity, which sends trigger messages only when at least one
            // collider of the pair is a trigger and at least one has a Rigidbody.
            var live = new List<(Collider c, Vector3 min, Vector3 max)>();
            foreach (Collider c in colliders)
            {
                if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy || !c.gameObject.InScene) continue;
                if (c.GetWorldBounds(out Vector3 min, out Vector3 max)) live.Add((c, min, max));
            }
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i];
                    var b = live[j];
                    if (ReferenceEquals(a.c.gameObject, b.c.gameObject)) continue;
                    if (a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y
                        && a.min.z <= b.max.z && b.min.z <= a.max.z) now.Add((a.c, b.c));
                }
            }
            List<(Collider, Collider)> before = touching;
            touching = now;
            var liveSet = new HashSet<Collider>(live.Select(l => l.c));
            foreach ((Collider a, Collider b) in before)
            {
                if (now.Contains((a, b)) || !liveSet.Contains(a) || !liveSet.Contains(b)) continue;
                SendTrigger(a, b, "OnTriggerExit");
                SendTrigger(b, a, "OnTriggerExit");
            }
            foreach ((Collider a, Collider b) in now)
            {
                if (before.Contains((a, b))) continue;
                SendTrigger(a, b, "OnTriggerEnter");
                SendTrigger(b, a, "OnTriggerEnter");
            }
        }

        // Unity sends trigger messages to disabled behaviours too.
        private static void SendTrigger(Collider self, Collider other, string message)
        {
            if (self.destroyed || other.destroyed) return;
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Call(mb, message, other);
        }
    }
}
