// Stand-in for the Unity engine (see README): sprites, textures, renderers, camera, audio and
// the animator. Art is a blank placeholder: a sprite is a name whose first character is its glyph.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public class Texture2D : Object
    {
        readonly Color[] m_pixels;
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color[width * height];
        }
        /// <summary>Coordinates are clamped at the edges; y counts from the bottom row.</summary>
        public Color GetPixel(int x, int y) => m_pixels[Math.Clamp(x, 0, width - 1) + Math.Clamp(y, 0, height - 1) * width];
        public void SetPixel(int x, int y, Color color) => m_pixels[x + y * width] = color;
        public void Apply() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> m_weights = new Dictionary<int, float>();
        public float GetBlendShapeWeight(int index) => m_weights.TryGetValue(index, out float w) ? w : 0;
        public void SetBlendShapeWeight(int index, float value) => m_weights[index] = value;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];
        public int positionCount { get => m_positions.Length; set => Array.Resize(ref m_positions, value); }
        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;
        public float startWidth, endWidth;
        public Color startColor, endColor;
    }

    public class CanvasRenderer : Component { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled);
    }

    /// <summary>No clip: a source plays for `duration` seconds of game time, or until stopped when 0.</summary>
    public class AudioSource : Behaviour
    {
        float m_volume = 1;
        [NonSerialized] float m_stopAt = -1;
        public float duration;
        public bool loop;
        public float volume { get => m_volume; set => m_volume = Mathf.Clamp01(value); }
        public bool isPlaying => m_stopAt >= 0 && (m_stopAt == float.MaxValue || Time.time < m_stopAt);
        public void Play() => m_stopAt = duration > 0 ? Time.time + duration : float.MaxValue;
        public void Stop() => m_stopAt = -1;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    /// <summary>
    /// Parameters are kept. In place of the controller asset, the start registers clips: a clip
    /// plays when a parameter takes its value (or on enable, with no parameter); when its length
    /// has passed, its animation event is sent to the object's scripts and its state's
    /// StateMachineBehaviour gets OnStateExit.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        public class Clip
        {
            public string name;
            public string parameter;
            public object value;
            public float length;
            public string animationEvent;
            public StateMachineBehaviour behaviour;
            public Sprite sprite;
        }

        public List<Clip> m_clips = new List<Clip>();
        [NonSerialized] readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        [NonSerialized] Clip m_playing;
        [NonSerialized] float m_elapsed;

        /// <summary>
        /// Registers a clip (stand-in for the controller asset). A clip with a sprite shows it on
        /// the object's SpriteRenderer from when it plays.
        /// </summary>
        public Animator AddClip(string name, string parameter, object value, float length, string animationEvent = null, StateMachineBehaviour behaviour = null, Sprite sprite = null)
        {
            m_clips.Add(new Clip { name = name, parameter = parameter, value = value, length = length, animationEvent = animationEvent, behaviour = behaviour, sprite = sprite });
            return this;
        }

        public string playingClip => m_playing?.name;

        public void SetBool(string name, bool value) => Set(name, value);
        public void SetInteger(string name, int value) => Set(name, value);
        public void SetFloat(string name, float value) => Set(name, value);
        public void SetTrigger(string name) => Set(name, true, true);
        public bool GetBool(string name) => m_parameters.TryGetValue(name, out object v) && v is true;
        public int GetInteger(string name) => m_parameters.TryGetValue(name, out object v) && v is int i ? i : 0;

        void Set(string name, object value, bool trigger = false)
        {
            bool same = !trigger && m_parameters.TryGetValue(name, out object old) && Equals(old, value);
            m_parameters[name] = value;
            if (same) return;
            Clip clip = m_clips.FirstOrDefault(c => c.parameter == name && Equals(c.value, value));
            if (clip != null) Play(clip);
        }

        void Play(Clip clip)
        {
            m_playing = clip;
            m_elapsed = 0;
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            if (clip.sprite != null && renderer != null) renderer.sprite = clip.sprite;
            clip.behaviour?.OnStateEnter(this, new AnimatorStateInfo { length = clip.length }, 0);
        }

        internal void OnEnable()
        {
            Clip clip = m_clips.FirstOrDefault(c => c.parameter == null);
            if (clip != null) Play(clip);
        }

        internal void Advance(float dt)
        {
            if (m_playing == null || !enabled) return;
            m_elapsed += dt;
            if (m_elapsed < m_playing.length) return;
            Clip done = m_playing;
            m_playing = null;
            if (done.animationEvent != null) gameObject.SendMessage(done.animationEvent);
            done.behaviour?.OnStateExit(this, new AnimatorStateInfo { length = done.length }, 0);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = m_playing?.length ?? 0 };
    }
}
