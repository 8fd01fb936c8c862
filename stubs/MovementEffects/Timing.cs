// Stand-in for More Effective Coroutines (MovementEffects): Timing runs IEnumerator<float> coroutines from the engine loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public enum Segment
    {
        Update,
        FixedUpdate,
        LateUpdate
    }

    // A coroutine yields the Time.time at which it resumes; a time already past resumes it next frame.
    // Coroutines belong to no object: they run until they end or are killed.
    public static class Timing
    {
        class Routine
        {
            public IEnumerator<float> Steps;
            public Segment Segment;
            public float ResumeAt;
            public int Frame;
            public bool Killed;
        }

        static readonly List<Routine> routines = new List<Routine>();

        static Timing()
        {
            Engine.FrameUpdate += () => Run(Segment.Update);
            Engine.FixedStep += () => Run(Segment.FixedUpdate);
            Engine.LateFrameUpdate += () => Run(Segment.LateUpdate);
            Engine.Resetting += KillAllCoroutines;
        }

        // Runs the first step at once; returns the same iterator.
        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, Segment segment = Segment.Update)
        {
            var r = new Routine { Steps = coroutine, Segment = segment };
            routines.Add(r);
            Advance(r);
            return coroutine;
        }

        public static float WaitForSeconds(float waitTime)
        {
            return Time.time + waitTime;
        }

        // Kills the coroutine run with this very iterator (a fresh call of the same method is another one).
        public static void KillCoroutine(IEnumerator<float> coroutine)
        {
            foreach (var r in routines)
            {
                if (r.Steps == coroutine)
                    r.Killed = true;
            }
            routines.RemoveAll(r => r.Killed);
        }

        public static void KillAllCoroutines()
        {
            routines.ForEach(r => r.Killed = true);
            routines.Clear();
        }

        static void Advance(Routine r)
        {
            r.Frame = Time.frameCount;
            bool more;
            try
            {
                more = r.Steps.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (more)
                r.ResumeAt = r.Steps.Current;
            else
                routines.Remove(r);
        }

        static void Run(Segment segment)
        {
            foreach (var r in routines.ToArray())
            {
                if (!r.Killed && r.Segment == segment && r.Frame != Time.frameCount && Time.time >= r.ResumeAt)
                    Advance(r);
            }
        }
    }
}
