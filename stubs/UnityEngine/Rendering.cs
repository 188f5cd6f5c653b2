// Stand-in for the Unity engine: textures, sprites, materials, renderers, Animator, particles,
// audio, the camera and 2D colliders. They hold their state and draw or play nothing; the camera
// maps world to screen with one fixed orthographic mapping (100 pixels a unit, the camera's
// position at the centre of a 1024x768 screen) and Physics2D finds the enabled colliders under a
// point.
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // Created from a pivot relative to the rect (0..1), held in pixels, as Unity does.
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public bool packed { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : "" };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit);
        }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        /// <summary>
        /// Both properties name one shared object here, while Unity's material gives each renderer
        /// its own copy.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        string m_state;

        public void Play(string stateName) { m_state = stateName; }
        // The controller's transitions are not rebuilt, so a trigger leads to no other state.
        public void SetTrigger(string name) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = m_state }; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float gravityModifier { get; set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here, whatever its sound, unlike Unity, which gives the
        /// clip's real length. AudioSource.isPlaying turns false one second after play unless the
        /// source loops.
        /// </summary>
        public float length { get { return 1f; } }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        double m_start = double.MaxValue;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return clip != null && Host.time >= m_start && (loop || Host.time < m_start + clip.length); }
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay) { m_start = Host.time + delay; }
    }

    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        const float PixelsPerUnit = 100f, CentreX = 512f, CentreY = 384f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(g => g.GetComponent<Camera>() && g.GetComponent<Camera>().enabled);
                return go ? go.GetComponent<Camera>() : null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) * PixelsPerUnit + CentreX, (position.y - c.y) * PixelsPerUnit + CentreY, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - CentreX) / PixelsPerUnit + c.x, (position.y - CentreY) / PixelsPerUnit + c.y, position.z + c.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The box stays axis-aligned around its moved centre and ignores the transform's rotation,
        /// unlike Unity, whose box turns with the object.
        /// </summary>
        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 c = transform.TransformPoint(offset), s = transform.lossyScale;
            return Mathf.Abs(point.x - c.x) <= Mathf.Abs(size.x * s.x) / 2f && Mathf.Abs(point.y - c.y) <= Mathf.Abs(size.y * s.y) / 2f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 c = transform.TransformPoint(offset), s = transform.lossyScale;
            return ((Vector2)c - point).magnitude <= radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return Host.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Collider2D>())
                .Where(c => c.enabled && c.OverlapPoint(point)).ToArray();
        }

    }
}
