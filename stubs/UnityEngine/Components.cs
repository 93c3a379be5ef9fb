// Stand-in for Unity's rendering, animation, audio and 2D physics components: no rendering, physics
// or audio output, only the state the game reads back; AudioSource.Play prints "sound: <clip>" to the
// player's output (the speaker); BoxCollider2D answers bounds and point tests around its transform.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Copies nothing in this stub; Unity reads pixels from the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        /// <summary>
        /// Ignores the value here; in Unity it sets the shader property on the material.
        /// </summary>
        public void SetFloat(string property, float value) { }
    }

    public class AnimationClip : Object { }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    /// <summary>Keeps the state last played.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] string _state = "";
        public float speed { get; set; } = 1;

        public void Play(string stateName) => _state = stateName;

        /// <summary>
        /// One clip named after the last state played, whatever the layer index; Unity names it by
        /// the clip asset, not the state.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            new[] { new AnimatorClipInfo { clip = new AnimationClip { name = _state } } };
    }

    public class SpriteRenderer : Component
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] bool m_FlipX;
        [SerializeField] Vector2 m_Size = new Vector2(1, 1);
        [NonSerialized] Material _material;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public Vector2 size { get => m_Size; set => m_Size = value; }

        /// <summary>The renderer's own material instance.</summary>
        public Material material { get => _material ??= new Material(); set => _material = value; }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] float _rate;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>A handle that writes through to its particle system, as in Unity.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) => _system = system;

            public float rateOverTime
            {
                get => _system._rate;
                set => _system._rate = value;
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        /// <summary>
        /// Stays true until Stop, unlike Unity, where it turns false once a non-looping clip has
        /// finished.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Output.WriteLine($"sound: {(clip == null ? "" : clip.name)}");
        }

        public void Stop() => isPlaying = false;
    }

    public class BoxCollider2D : Behaviour
    {
        [SerializeField] Vector2 m_Size = new Vector2(1, 1);
        [SerializeField] Vector2 m_Offset;

        public Vector2 size { get => m_Size; set => m_Size = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }

        /// <summary>
        /// Ignores the transform's scale and rotation, which Unity's world-space bounds take into
        /// account.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var p = transform.position;
                return new Bounds(new Vector3(p.x + m_Offset.x, p.y + m_Offset.y, p.z), new Vector3(m_Size.x, m_Size.y, 0));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            var b = bounds;
            return isActiveAndEnabled && point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    [Flags]
    public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

    /// <summary>Enabled means drawn.</summary>
    public class Canvas : Behaviour
    {
        [SerializeField] int m_SortingOrder;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] AdditionalCanvasShaderChannels m_Channels;

        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
        public AdditionalCanvasShaderChannels additionalShaderChannels { get => m_Channels; set => m_Channels = value; }
    }
}
