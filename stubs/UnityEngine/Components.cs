// Stand-in for the Unity engine's built-in components: Camera (orthographic, 100 px a unit,
// centred), SpriteRenderer, Animator, AudioSource, BoxCollider2D with Physics2D, and
// RectTransformUtility. Nothing is drawn or heard: what would be is logged.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5.68f;
        /// <summary>
        /// The newest active camera is returned, whatever its tag, whereas Unity returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Engine.Active<Camera>().LastOrDefault(); } }
        float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / PixelsPerUnit + c.x, (p.y - Screen.height / 2f) / PixelsPerUnit + c.y, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z);
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    /// <summary>Keeps and logs each trigger. A clip length with an end event sends that event to its
    /// object once the clip has played, as an animation event would.</summary>
    public class Animator : Behaviour
    {
        public float clipLength;
        public string endEvent;
        public readonly List<string> triggers = new List<string>();
        float playTime;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Engine.Log("Animator " + gameObject.name + ": " + name);
        }

        void Update()
        {
            if (string.IsNullOrEmpty(endEvent) || playTime > clipLength) return;
            playTime += Time.deltaTime;
            if (playTime > clipLength) SendMessage(endEvent);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }

        void Say(string what, AudioClip c)
        {
            Engine.Log("Audio " + what + " " + (c == null ? "(none)" : c.name) + (mute ? " (muted)" : string.Empty));
        }
        public void Play() { isPlaying = true; Say("Play", clip); }
        public void Stop() { if (isPlaying) Say("Stop", clip); isPlaying = false; }
        public void Pause() { isPlaying = false; Say("Pause", clip); }
        public void UnPause() { isPlaying = true; Say("UnPause", clip); }
        public void PlayOneShot(AudioClip c, float volumeScale = 1) { Say("PlayOneShot", c); }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal bool Contains(Vector2 point)
        {
            Vector3 s = transform.lossyScale, c = transform.position;
            return Math.Abs(point.x - c.x - offset.x * s.x) <= Math.Abs(size.x * s.x) / 2
                && Math.Abs(point.y - c.y - offset.y * s.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point)
        {
            // Only box colliders on active objects are tested, with no layers, and the newest
            // object wins where they overlap.
            return Engine.Active<BoxCollider2D>().FirstOrDefault(b => b.Contains(point));
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>UI positions are screen pixels from the screen's centre.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            // The camera argument is ignored and the result is always true, whereas Unity returns
            // false when the point does not reach the rectangle's plane.
            localPoint = new Vector2(screenPoint.x - Screen.width / 2f - p.x, screenPoint.y - Screen.height / 2f - p.y);
            return true;
        }
    }
}
