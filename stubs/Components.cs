// Stand-in for Unity: Component, Behaviour, MonoBehaviour (messages found by name, coroutines)
// and the plain built-in components the scripts reference.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner?.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => FindInChildren<T>(owner);

        static T FindInChildren<T>(GameObject go)
        {
            if (!go.activeInHierarchy) return default;
            foreach (var c in go.components)
                if (c is T found) return found;
            foreach (var child in go.transform.children)
            {
                var found = FindInChildren<T>(child.gameObject);
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                (this as MonoBehaviour)?.Sync();
            }
        }

        public bool isActiveAndEnabled => m_Enabled && owner != null && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, isOn, started, gone;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (gone || owner == null || !owner.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner?.name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            routines.Add(c);
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        internal void Sync()
        {
            if (gone || owner == null || owner.dying) return;
            if (!owner.activeInHierarchy)
            {
                foreach (var c in routines.ToArray()) c.Stop();
                if (isOn) { isOn = false; Messages.Call(this, "OnDisable"); }
                return;
            }
            if (!awoken) { awoken = true; Messages.Call(this, "Awake"); }
            bool want = enabled && !gone && owner.activeInHierarchy;
            if (want && !isOn)
            {
                isOn = true;
                if (!started && !Messages.Has(GetType(), "Start")) started = true;
                if (!started && !EngineLoop.pendingStarts.Contains(this)) EngineLoop.pendingStarts.Add(this);
                Messages.Call(this, "OnEnable");
            }
            else if (!want && isOn) { isOn = false; Messages.Call(this, "OnDisable"); }
        }

        internal void Teardown()
        {
            if (gone) return;
            gone = true;
            foreach (var c in routines.ToArray()) c.Stop();
            if (isOn) { isOn = false; Messages.Call(this, "OnDisable"); }
            if (awoken) Messages.Call(this, "OnDestroy");
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        int resumeFrame;
        double resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Due => !done && EngineLoop.frame >= resumeFrame && EngineLoop.time >= resumeTime - 1e-6;

        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { Stop(); return; }
            resumeFrame = EngineLoop.frame + 1;
            // Any yielded value other than WaitForSeconds resumes on the next frame. Unity, by
            // contrast, waits until a yielded nested Coroutine has ended and until a WaitUntil
            // condition holds. WaitForSeconds here counts the loop's simulated time.
            resumeTime = routine.Current is WaitForSeconds wait ? EngineLoop.time + wait.seconds : 0;
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
            EngineLoop.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Get(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
            return cache[(type, name)] = m;
        }

        internal static bool Has(Type type, string name) => Get(type, name) != null;

        internal static object Call(object target, string name)
        {
            var m = Get(target.GetType(), name);
            return m == null ? null : Invoke(target, m, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        internal static MethodInfo Receiver(Type type, string name, object value)
        {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) return m;
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                }
            return null;
        }
    }

    /// <summary>
    /// Unity's SpriteRenderer is a Renderer with an enabled flag and many more members. This one
    /// holds only a sprite and cannot be disabled.
    /// </summary>
    public class SpriteRenderer : Component { public Sprite sprite; }
    public abstract class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class Canvas : Behaviour { }
    public class CanvasGroup : Behaviour { public float alpha = 1f; }
    public class Animator : Behaviour { }
}
