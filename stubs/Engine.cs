// Stand-in for the engine's player loop, driven by the start program: each Frame wakes and starts
// the scripts, moves the bodies, calls Update, goes on with coroutines, calls the invokes that are
// due, advances the tweens and removes what was destroyed. A script's exception goes to the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Plays Unity's player loop one frame at a time when the start program calls Frame; it keeps
    /// its own lists of objects, scripts, coroutines and invokes, and unlike Unity it never
    /// advances on its own.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Each frame lasts 0.02 seconds times timeScale in this stub, unlike Unity, where
        /// deltaTime follows the real time between frames.
        /// </summary>
        const float frameTime = 0.02f;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> parts = new List<Component>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Call> invokes = new List<Call>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;

        internal class Call
        {
            internal readonly MonoBehaviour script;
            internal readonly string method;
            internal float due;
            internal readonly float repeat;
            internal Call(MonoBehaviour script, string method, float due, float repeat) { this.script = script; this.method = method; this.due = due; this.repeat = repeat; }
        }

        class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal int frame;

            // yield return null goes on next frame; a WWW is read first, then the coroutine goes on.
            internal bool Next()
            {
                frame = frameCount;
                try
                {
                    (body.Current as WWW)?.Load();
                    return body.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    return false;
                }
            }
        }

        public static void Frame()
        {
            SceneManager.LoadPending();
            frameCount++;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> scripts = parts.OfType<MonoBehaviour>().Where(script => script.gameObject.activeInHierarchy).ToList();
            scripts.ForEach(Wake);
            foreach (MonoBehaviour script in scripts.Where(script => script.enabled && !script.started))
            {
                script.started = true;
                Safely(() => script.Send("Start"));
            }
            foreach (Rigidbody body in parts.OfType<Rigidbody>().Where(body => body.gameObject.activeInHierarchy))
            {
                body.transform.position += body.velocity * Time.deltaTime;
            }
            foreach (MonoBehaviour script in scripts.Where(script => script.enabled && script.gameObject.activeInHierarchy))
            {
                Safely(() => script.Send("Update"));
            }
            foreach (Routine routine in routines.Where(routine => routine.frame < frameCount).ToList())
            {
                if (!routine.Next()) routines.Remove(routine);
            }
            foreach (Call call in invokes.Where(call => call.due <= Time.time).ToList())
            {
                if (call.repeat < 0) invokes.Remove(call);
                else call.due += call.repeat;
                Safely(() => call.script.Send(call.method));
            }
            Tweener.AdvanceAll(Time.deltaTime);
            foreach (Object obj in doomed) obj.Kill();
            doomed.Clear();
            Sweep();
        }

        // The physics engine's part: the two objects touch, and each script on them hears of it.
        public static void Collide(GameObject a, GameObject b)
        {
            foreach (MonoBehaviour script in a.components.Concat(b.components).OfType<MonoBehaviour>().ToList())
            {
                // The Collision passed here is empty, unlike Unity's, which carries the other
                // object and the contact points.
                Safely(() => script.Send("OnCollisionEnter", new Collision()));
            }
        }

        internal static void Safely(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.Log(e); }
        }

        internal static void Wake(MonoBehaviour script)
        {
            if (script.awoken) return;
            script.awoken = true;
            Safely(() => script.Send("Awake"));
        }

        // Runs to the first yield at once.
        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (routine.Next()) routines.Add(routine);
        }

        internal static void Sweep()
        {
            objects.RemoveAll(obj => obj.destroyed);
            parts.RemoveAll(part => part.destroyed);
            routines.RemoveAll(routine => routine.owner == null);
            invokes.RemoveAll(call => call.script == null);
        }
    }
}
