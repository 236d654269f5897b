// Stand-in for the Unity engine: art, renderers, animation, particles, audio and camera (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }
        public void SetPositions(Vector3[] points) => Array.Copy(points, positions, Math.Min(points.Length, positions.Length));
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        readonly List<Keyframe> list = new List<Keyframe>();
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            int i = list.FindIndex(k => k.time >= key.time);
            if (i >= 0 && list[i].time == key.time) return -1;
            if (i < 0) i = list.Count;
            list.Insert(i, key);
            return i;
        }
    }

    public class ParticleSystem : Component
    {
        float duration = 5;
        public MainModule main => new MainModule(this);
        /// <summary>
        /// Empty body: nothing is emitted.
        /// </summary>
        public void Play() { }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.duration; set => system.duration = value; }
        }
    }

    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> list = new List<AnimationEvent>();
        public float length { get; set; }
        public AnimationEvent[] events => list.ToArray();
        public void AddEvent(AnimationEvent evt) => list.Add(evt);
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        string state;
        float time;
        bool fresh;
        public string stateName => state;
        public float speed { get; set; } = 1;
        public AnimatorUpdateMode updateMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName) { if (stateName != state) Play(stateName, 0, 0); }
        /// <summary>
        /// The layer argument is ignored, and the state is resolved to the controller clip with the
        /// same name, whereas Unity looks states up by name in the controller's state machine.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            time = normalizedTime * (Clip()?.length ?? 0);
            fresh = true;
        }
        /// <summary>
        /// The transition duration is ignored, so the state switches at once, as with Play.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);

        AnimationClip Clip() => runtimeAnimatorController?.animationClips?.FirstOrDefault(c => c && c.name == state);

        // Unity resets the controller state when the object is deactivated.
        void OnDisable() { state = null; time = 0; }

        internal void Advance()
        {
            var clip = Clip();
            if (clip == null) return;
            var playing = state;
            float from = time;
            time += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            bool first = fresh;
            fresh = false;
            foreach (var e in clip.events)
            {
                if (state != playing || !gameObject.activeInHierarchy) break;
                if ((e.time > from || first && e.time >= from) && e.time <= time)
                    foreach (var m in gameObject.GetComponents<MonoBehaviour>()) Engine.Send(m, e.functionName);
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }
        public float volume { get; set; } = 1;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);
        /// <summary>
        /// Prints the clip name instead of playing sound; volume and volumeScale are ignored.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!mute && clip) Console.Out.WriteLine("♪ " + clip.name);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public float aspect { get; set; } = 16f / 9f;
        public bool orthographic { get; set; } = true;
        public static Camera main =>
            Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == "MainCamera")
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Sprite[] sprites;
        // Not Unity API: the host hands the atlas its sprites.
        public SpriteAtlas(params Sprite[] sprites) { this.sprites = sprites; }
        public Sprite GetSprite(string name) => sprites.FirstOrDefault(s => s && s.name == name);
    }
}
