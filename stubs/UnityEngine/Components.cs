// Stand-in for the Unity engine's components and assets: camera, renderers, text, sound and box colliders.
// Drawing and sound keep their state and draw or play nothing.
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking along +z.</summary>
    public sealed class Camera : Component
    {
        public float orthographicSize = 5;
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => !(c is null));
        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * HalfWidth, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3(((w.x - p.x) / (2 * HalfWidth) + 0.5f) * Screen.width, ((w.y - p.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - p.z);
        }

        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(s), new Vector3(0, 0, 1));
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        Material shared;
        public Material material => shared ??= new Material();
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class Material
    {
        public Vector2 mainTextureOffset;
        public Color color = Color.white;
        /// <summary>
        /// The property name is ignored: any name sets the main offset, and SetColor with any name
        /// sets color. Unity sets only the named property.
        /// </summary>
        public void SetTextureOffset(string propertyName, Vector2 offset) => mainTextureOffset = offset;
        public void SetColor(string propertyName, Color value) => color = value;
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public sealed class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;
        /// <summary>How many one-shot sounds have been played, for the host to read.</summary>
        public static int playedAtPoint;
        public void Play() => isPlaying = true;
        /// <summary>
        /// Only counts the call; Unity plays the clip from a temporary object at the position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => playedAtPoint++;
    }

    public sealed class AudioClip : Object { }

    public sealed class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// rect and pivot are ignored here; Unity uses them to crop the sprite and place its pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public sealed class Texture2D : Object
    {
        public int width, height;
        readonly byte[] png;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Width and height come from the PNG header.
        internal Texture2D(byte[] png)
        {
            this.png = png;
            if (png.Length >= 24) { width = BigEndian(png, 16); height = BigEndian(png, 20); }
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        /// <summary>
        /// Returns the bytes the texture was made from, or null for one made by size; Unity encodes
        /// the current pixels.
        /// </summary>
        public byte[] EncodeToPNG() => png;
    }

    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 Center => transform.position + center;

        internal bool Overlaps(Collider other)
        {
            Vector3 d = Abs(Center - other.Center), reach = Half + other.Half;
            return d.x < reach.x && d.y < reach.y && d.z < reach.z;
        }

        internal bool Holds(Vector3 point) => Covers(transform, Center, size, point);

        // The point seen along z is within the box's half extents (its size times the object's scale).
        internal static bool Covers(Transform box, Vector3 centre, Vector3 boxSize, Vector3 point)
        {
            Vector3 d = Abs(centre - point), half = Abs(Vector3.Scale(boxSize, box.lossyScale)) * 0.5f;
            return d.x <= half.x && d.y <= half.y;
        }

        internal Vector3 Half => Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f;
        internal static Vector3 Abs(Vector3 v) => new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z));
    }

    public sealed class BoxCollider : Collider { }

    public class Collider2D : Component
    {
        public Vector2 size = Vector2.one;
        internal bool Contains(Vector2 point) => Collider.Covers(transform, transform.position, size, point);
    }

    public sealed class BoxCollider2D : Collider2D { }

    public sealed class Collision
    {
        public GameObject gameObject;
    }
}
