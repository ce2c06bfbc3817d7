// Stand-in for the Unity player's frame loop: Awake and Start, coroutines and Invoke, tweens,
// the end-of-frame Destroy and scene loads, in fixed steps of game time. The console host and
// the tests drive it; it is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Frames
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s of game time, whereas the Unity player's frames vary in
        /// length.
        /// </summary>
        const float step = 0.02f;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double due;
            public Action call;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static long frame;
        internal static string sceneToLoad;

        /// <summary>What went wrong in the game's code, as Unity would log it.</summary>
        public static readonly List<string> errors = new List<string>();

        static double time => frame * (double)step;

        /// <summary>True while a Start, coroutine, invoke, tween or scene load is waiting.</summary>
        static bool Pending => sceneToLoad != null || routines.Count > 0 || TweenRunner.Count > 0 || destroyQueue.Count > 0
            || toStart.Any(m => m.gameObject.activeInHierarchy);

        /// <summary>Runs frames until nothing is pending; false if the cap ran out first.</summary>
        public static bool RunUntilIdle(float maxSeconds = 600)
        {
            for (int frames = 0; Pending; frames++)
            {
                if (frames * step >= maxSeconds) return false;
                Step();
            }
            return true;
        }

        static void Step()
        {
            foreach (MonoBehaviour m in toStart.ToArray())
            {
                if (m.destroyed) toStart.Remove(m);
                if (!m.gameObject.activeInHierarchy) continue;
                toStart.Remove(m);
                Call(m, m.Method("Start"));
            }

            frame++;
            TweenRunner.Update(step);

            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r) || r.due > time + 1e-6) continue;
                if (r.call != null)
                {
                    routines.Remove(r);
                    Guard(r.call);
                }
                else Advance(r);
            }

            foreach (GameObject go in destroyQueue.ToArray()) DestroyNow(go);
            destroyQueue.Clear();

            if (sceneToLoad != null) LoadScene();
        }

        /// <summary>Clears everything: objects, routines, tweens, time and the scene.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            roots.Clear();
            kept.Clear();
            destroyQueue.Clear();
            toStart.Clear();
            routines.Clear();
            TweenRunner.Clear();
            errors.Clear();
            frame = 0;
            sceneToLoad = null;
            SceneManager.Reset();
            // The screen is fixed at 1080 by 1920 on every reset, whereas Unity's Screen reports
            // the device's own size.
            Screen.width = 1080;
            Screen.height = 1920;
        }

        static void LoadScene()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject root in roots.ToArray())
                if (!kept.Contains(root)) DestroyNow(root);
            SceneManager.Loaded(name);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            StopAll(go);
            MarkDestroyed(go);
            go.transform.Detach();
            roots.Remove(go);
            kept.Remove(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform) MarkDestroyed(child.gameObject);
        }

        /// <summary>Awake on every component not yet awake that is now active in the hierarchy.</summary>
        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour m) || m.awoken || !go.activeInHierarchy) continue;
                m.awoken = true;
                Call(m, m.Method("Awake"));
                if (m.Method("Start") != null) toStart.Add(m);
            }
            foreach (Transform child in go.transform) Awaken(child.gameObject);
        }

        /// <summary>Stops the coroutines of every behaviour in the object and below it.</summary>
        internal static void StopAll(GameObject go)
        {
            routines.RemoveAll(r => r.call == null && r.owner.transform.IsUnder(go.transform));
        }

        static bool IsUnder(this Transform t, Transform ancestor)
        {
            for (; t != null; t = t.parent)
                if (t == ancestor) return true;
            return false;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                errors.Add($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                Console.Error.WriteLine(errors[errors.Count - 1]);
                return;
            }
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Advance(routine);
        }

        internal static void Invoke(MonoBehaviour owner, MethodInfo method, float delay)
        {
            var routine = new Routine { owner = owner, due = time + delay };
            routine.call = () => { if (!owner.destroyed) method.Invoke(owner, null); };
            routines.Add(routine);
        }

        static void Advance(Routine r)
        {
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (!more || !routines.Contains(r))
            {
                routines.Remove(r);
                return;
            }
            // Only WaitForSeconds is waited on; any other yielded value, a nested coroutine
            // included, resumes one step later, whereas Unity runs a nested coroutine to its end
            // first.
            r.due = r.body.Current is WaitForSeconds wait ? time + wait.seconds : time + step;
        }

        static void Call(MonoBehaviour m, MethodInfo method)
        {
            if (method != null) Guard(() => method.Invoke(m, null));
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                errors.Add(cause.ToString());
                Console.Error.WriteLine(cause);
            }
        }
    }

    /// <summary>Resumes a coroutine after that much game time.</summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
