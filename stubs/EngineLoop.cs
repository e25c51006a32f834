// Stand-in for Unity's player loop: the host runs frames (Start, Update, coroutines, tweens) over simulated time.
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static double time;
        internal static int frame;

        public static float Time => (float)time;
        public static float DeltaTime { get; set; } = 0.02f;
        public static IReadOnlyList<GameObject> RootObjects => objects.FindAll(o => o.transform.parent == null);
        public static bool IsIdle => coroutines.Count == 0 && Tween.running.Count == 0 && !pendingStarts.Exists(b => b.isOn && !b.gone);

        public static void RunFrame()
        {
            frame++;
            time += DeltaTime;
            foreach (var b in pendingStarts.ToArray())
            {
                if (b.gone) pendingStarts.Remove(b);
                if (b.gone || !b.isOn) continue;
                pendingStarts.Remove(b);
                b.started = true;
                if (Messages.Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
            foreach (var go in objects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && b.isOn && b.started && !b.gone) Messages.Call(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (c.Due) c.Step();
            Tween.Advance(DeltaTime);
        }

        public static int RunUntilIdle(int maxFrames = 100000)
        {
            int frames = 0;
            while (frames < maxFrames && !IsIdle) { RunFrame(); frames++; }
            return frames;
        }

        /// <summary>
        /// Unloading a scene in Unity sends OnDisable and OnDestroy. Clear calls no script message:
        /// it only marks objects, components and behaviours as destroyed and drops coroutines,
        /// pending Starts and tweens.
        /// </summary>
        public static void Clear()
        {
            foreach (var go in objects)
            {
                go.destroyed = go.dying = true;
                foreach (var c in go.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour b) b.gone = true;
                }
            }
            foreach (var c in coroutines) c.done = true;
            objects.Clear();
            coroutines.Clear();
            pendingStarts.Clear();
            Tween.KillAll();
            time = 0;
            frame = 0;
        }
    }
}
