// Stand-in for the uTools tween package: uTweenScale, uTweenPosition and uTweenAlpha really
// tween each frame (linear, easeInQuad, easeOutBounce; Once, Loop and PingPong). A tween plays
// forward by itself when it starts, unless it was told to play before.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
    public enum PlayDirection { Reverse = -1, Forward = 1 }
    public enum EaseType { linear, easeInQuad, easeOutBounce }
    public enum LoopStyle { Once, Loop, PingPong }

    public abstract class uTweener : MonoBehaviour
    {
        public float duration = 1f;
        public EaseType easeType;
        public LoopStyle loopStyle;
        float factor;
        int direction;
        bool played;

        void Start()
        {
            if (!played) Play(PlayDirection.Forward);
        }

        public void Play(PlayDirection dir)
        {
            played = true;
            direction = (int)dir;
        }

        public void Reset()
        {
            factor = 0;
            Apply(0);
        }

        void Update()
        {
            if (direction == 0) return;
            factor = duration <= 0 ? (direction > 0 ? 1 : 0) : factor + direction * Time.deltaTime / duration;
            if (factor >= 1 || factor <= 0)
            {
                factor = Math.Min(1, Math.Max(0, factor));
                if (loopStyle == LoopStyle.PingPong) direction = -direction;
                else if (loopStyle == LoopStyle.Loop) factor = 0;
                else direction = 0;
            }
            Apply(Easing.Evaluate(easeType.ToString(), factor));
        }

        protected abstract void Apply(float t);
    }

    public class uTweenScale : uTweener
    {
        public Vector3 from = Vector3.one, to = Vector3.one;
        protected override void Apply(float t) { transform.localScale = Vector3.LerpUnclamped(from, to, t); }
    }

    public class uTweenPosition : uTweener
    {
        public Vector3 from, to;
        protected override void Apply(float t) { transform.localPosition = Vector3.LerpUnclamped(from, to, t); }
    }

    /// <summary>Sets the alpha of the Graphic on its object, if any.</summary>
    public class uTweenAlpha : uTweener
    {
        public float from, to = 1f;
        public float value { get; private set; }
        protected override void Apply(float t)
        {
            value = from + (to - from) * t;
            Graphic g = GetComponent<Graphic>();
            if (g != null) g.color = new Color(g.color.r, g.color.g, g.color.b, value);
        }
    }
}
