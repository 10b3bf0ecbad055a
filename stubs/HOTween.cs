// Stand-in for the HOTween plug-in (Holoville.HOTween): tweens a named property of an object over the
// engine's frames, alone or in a sequence. Written from what the game calls, not HOTween's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Only four of HOTween's ease types exist in this stub.
    /// </summary>
    public enum EaseType { EaseInQuad, EaseOutQuad, EaseInBack, EaseOutBack }
    public enum LoopType { Restart, Yoyo }

    public class TweenParms
    {
        internal string property;
        internal object value;
        internal EaseType ease = EaseType.EaseOutQuad;
        internal float overshoot = 1.70158f;
        internal int loops = 1;
        internal LoopType loopType;
        internal Action onComplete;

        // The game tweens to absolute values only, so relative is not supported
        public TweenParms Prop(string name, object endValue, bool isRelative = false)
        {
            property = name;
            value = endValue;
            return this;
        }

        public TweenParms Ease(EaseType easeType, float overshootOrAmplitude = 1.70158f)
        {
            ease = easeType;
            overshoot = overshootOrAmplitude;
            return this;
        }

        public TweenParms Loops(int count, LoopType type)
        {
            loops = count;
            loopType = type;
            return this;
        }

        public TweenParms OnComplete(Action callback)
        {
            onComplete = callback;
            return this;
        }
    }

    public class SequenceParms
    {
        internal Action onComplete;

        public SequenceParms OnComplete(Action callback)
        {
            onComplete = callback;
            return this;
        }
    }

    public abstract class ABSTweenComponent
    {
        internal float duration, elapsed;
        internal Action onComplete;

        public bool isComplete { get; private set; }

        // Puts the tweened values where they are at the given time
        internal abstract void Apply(float time);

        internal void Goto(float time)
        {
            if (isComplete)
                return;
            Apply(Math.Min(time, duration));
            if (time < duration)
                return;
            isComplete = true;
            HOTween.running.Remove(this);
            if (onComplete != null)
                onComplete();
        }

        public void Complete() { Goto(duration); }
        public void Kill() { HOTween.running.Remove(this); }
    }

    public class Tweener : ABSTweenComponent
    {
        internal readonly object target;
        readonly PropertyInfo property;
        readonly TweenParms parms;
        readonly float loopDuration;
        object from;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.parms = parms;
            // Only a public property is looked up by name here; HOTween itself also tweens public
            // fields, which this stub cannot find.
            property = target.GetType().GetProperty(parms.property);
            loopDuration = duration;
            // A loop count of -1, which HOTween takes as infinite, has no such meaning here: the
            // total time is just the loop time times the count.
            this.duration = duration * parms.loops;
            onComplete = parms.onComplete;
        }

        internal override void Apply(float time)
        {
            if (from == null)
                from = property.GetValue(target);
            int loop = Math.Min((int)(time / loopDuration), parms.loops - 1);
            float t = (time - loop * loopDuration) / loopDuration;
            if (parms.loopType == LoopType.Yoyo && loop % 2 == 1)
                t = 1 - t;
            dynamic start = from, end = parms.value;
            property.SetValue(target, start + (end - start) * Ease(t));
        }

        float Ease(float t)
        {
            float s = parms.overshoot;
            switch (parms.ease)
            {
                case EaseType.EaseInQuad: return t * t;
                case EaseType.EaseInBack: return t * t * ((s + 1) * t - s);
                case EaseType.EaseOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return t * (2 - t);
            }
        }
    }

    public class Sequence : ABSTweenComponent
    {
        readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();

        public Sequence(SequenceParms parms) { onComplete = parms.onComplete; }

        public void Append(ABSTweenComponent tween) { Insert(duration, tween); }

        // The sequence runs the tween from then on
        public void Insert(float time, ABSTweenComponent tween)
        {
            HOTween.running.Remove(tween);
            items.Add(new KeyValuePair<float, ABSTweenComponent>(time, tween));
            duration = Math.Max(duration, time + tween.duration);
        }

        public void Play()
        {
            if (!HOTween.running.Contains(this))
                HOTween.running.Add(this);
        }

        internal override void Apply(float time)
        {
            foreach (var item in items)
                if (time >= item.Key)
                    item.Value.Goto(time - item.Key);
        }
    }

    public static class HOTween
    {
        internal static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
        static Core.HOTweenComponent driver;

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            if (driver == null)
                driver = new GameObject("HOTween").AddComponent<Core.HOTweenComponent>();
            var tween = new Tweener(target, duration, parms);
            running.Add(tween);
            return tween;
        }

        public static void Kill(object target) { running.RemoveAll(tween => tween is Tweener && ((Tweener)tween).target == target); }
    }
}

namespace Holoville.HOTween.Core
{
    // Moves the running tweens on each frame
    public class HOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (var tween in HOTween.running.ToArray())
            {
                if (!HOTween.running.Contains(tween))
                    continue;
                tween.elapsed += Time.deltaTime;
                tween.Goto(tween.elapsed);
            }
        }
    }
}
