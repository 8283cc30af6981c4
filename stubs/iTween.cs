// Replacement for the iTween tween library: moveTo and scaleTo in the form the scripts call them,
// written from those calls. After the delay, the object moves (scales) from where it is then to the
// target over the time; a time of 0 jumps.
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
    class Tween
    {
        public GameObject target;
        public bool scale;
        public float time, delay, clock;
        public bool started;
        public Vector3 from, to;
    }

    static readonly List<Tween> tweens = new List<Tween>();

    public static void moveTo(GameObject target, float time, float delay, Vector3 position)
    {
        tweens.Add(new Tween { target = target, time = time, delay = delay, to = position });
    }

    public static void scaleTo(GameObject target, float time, float delay, Vector3 scale)
    {
        tweens.Add(new Tween { target = target, scale = true, time = time, delay = delay, to = scale });
    }

    // Run by the engine stand-in once a frame, after Update.
    internal static void Step(float deltaTime)
    {
        foreach (Tween t in tweens.ToArray())
        {
            t.clock += deltaTime;
            if (t.target.destroyed)
            {
                tweens.Remove(t);
                continue;
            }
            if (t.clock < t.delay)
            {
                continue;
            }
            if (!t.started)
            {
                t.from = t.scale ? t.target.transform.localScale : t.target.transform.position;
                t.started = true;
            }
            float k = t.time > 0 ? System.Math.Min(1, (t.clock - t.delay) / t.time) : 1;
            Vector3 v = Vector3.Lerp(t.from, t.to, k);
            if (t.scale)
            {
                t.target.transform.localScale = v;
            }
            else
            {
                t.target.transform.position = v;
            }
            if (k >= 1)
            {
                tweens.Remove(t);
            }
        }
    }

    internal static void Clear()
    {
        tweens.Clear();
    }
}
