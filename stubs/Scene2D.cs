// Stand-in for Unity's 2D scene parts (Sprite, Material, Renderer, SpriteRenderer, Camera, Screen,
// Collider2D, BoxCollider2D, Physics2D, Animator, ParticleSystem). Not a renderer and not Unity's
// code: art is blank placeholders with a size in world units, and these parts only compute the
// plain geometry the scripts read (bounds, an orthographic camera's mapping, point hits).
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        internal readonly Vector2 size, pivot;

        /// <summary>A blank placeholder; the pivot is a fraction of the size, (0, 1) at the top left.</summary>
        public Sprite(string name, float width, float height, float pivotX = 0.5f, float pivotY = 0.5f)
        {
            this.name = name;
            size = new Vector2(width, height);
            pivot = new Vector2(pivotX, pivotY);
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);

        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        Material own;

        /// <summary>A renderer's own material, made on first use as Unity does.</summary>
        public Material material { get => own ?? (own = new Material("Default")); set => own = value; }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public int sortingOrder;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                Vector3 scale = transform.lossyScale;
                var size = new Vector3(sprite.size.x * scale.x, sprite.size.y * scale.y, 0);
                var fromPivot = new Vector3((0.5f - sprite.pivot.x) * size.x, (0.5f - sprite.pivot.y) * size.y, 0);
                return new Bounds(transform.position + fromPivot, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0));
            }
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    /// <summary>Orthographic only, looking along z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float halfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * halfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / halfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool Contains(Vector2 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal override bool Contains(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 center = transform.position + Vector3.Scale(scale, offset);
            return Mathf.Abs(point.x - center.x) <= Mathf.Abs(scale.x * size.x) / 2 && Mathf.Abs(point.y - center.y) <= Mathf.Abs(scale.y * size.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>Only the point test the scripts use: the direction is not followed.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D { collider = HitAt(origin) };

        internal static Collider2D HitAt(Vector2 point) =>
            Engine.ActiveComponents().OfType<Collider2D>().FirstOrDefault(c => c.enabled && c.Contains(point));
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    /// <summary>Keeps the current state; prints each Play with where in the state it starts.</summary>
    public class Animator : Behaviour
    {
        int stateHash;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { fullPathHash = stateHash };

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            stateHash = stateNameHash;
            Debug.Print("animate: " + name + " state " + stateHash + " from " + normalizedTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class ParticleSystem : Component
    {
        bool looping = true;
        float lifetime = 1;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool loop { get => system.looping; set => system.looping = value; }

            public MinMaxCurve startLifetime => new MinMaxCurve { constant = system.lifetime };
        }

        public struct MinMaxCurve
        {
            public float constant;
        }
    }
}
