// Stand-in for the Unity engine: axis-aligned 2D physics, sprites and the animator's flags.
namespace UnityEngine
{
    public enum ForceMode2D { Force }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        /// <summary>
        /// The position and the mode are ignored, so no torque results, unlike Unity with a point
        /// off the centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode) => velocity += force * (Time.deltaTime / mass);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Bounds bounds => transform.box;

        public Vector2 ClosestPoint(Vector2 position) =>
            new Vector2(Mathf.Clamp(position.x, bounds.min.x, bounds.max.x), Mathf.Clamp(position.y, bounds.min.y, bounds.max.y));
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public static class Physics2D
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D a, Collider2D b, bool trigger)> pairs = new();

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            Vector2 end = origin + direction * distance;
            var swept = new Bounds((origin + end) * 0.5f, new Vector2(Math.Abs(end.x - origin.x), Math.Abs(end.y - origin.y)) + size);
            // The angle is ignored, and the hit is the first masked collider touching the swept
            // box, not the nearest one; it carries no point, normal or distance.
            return new RaycastHit2D { collider = Colliders().FirstOrDefault(c => InMask(c, layerMask) && Overlap(c.bounds, swept) is ( > 0, > 0)) };
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask) =>
            Colliders().FirstOrDefault(c => InMask(c, layerMask) && c.ClosestPoint(point) == point);

        // Bodies fall and move; a solid collider of another object pushes a body out along the axis of least overlap.
        // Then the Enter, Stay and Exit messages of pairs that overlap, one of them with a Rigidbody2D.
        internal static void Simulate()
        {
            var colliders = Colliders();
            var bodies = Host.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b).ToList();
            foreach (var body in bodies)
            {
                // Gravity of -9.81 applies to every body, with no gravityScale or kinematic body
                // type as in Unity.
                body.velocity += gravity * Time.deltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                var own = body.GetComponent<Collider2D>();
                if (!colliders.Contains(own) || own.isTrigger) continue;
                foreach (var other in colliders.Where(c => c.gameObject != body.gameObject && !c.isTrigger))
                {
                    Bounds a = own.bounds, b = other.bounds;
                    var (x, y) = Overlap(a, b);
                    if (x <= 0 || y <= 0) continue;
                    if (x < y) { body.transform.position += new Vector3(a.center.x < b.center.x ? -x : x, 0, 0); body.velocity.x = 0; }
                    else { body.transform.position += new Vector3(0, a.center.y < b.center.y ? -y : y, 0); body.velocity.y = 0; }
                }
            }
            // A trigger pair overlaps; a solid pair also when it touches, as a body resting on it does.
            var now = new HashSet<(Collider2D a, Collider2D b, bool trigger)>();
            foreach (var own in bodies.Select(b => b.GetComponent<Collider2D>()).Where(colliders.Contains))
                foreach (var other in colliders.Where(c => c.gameObject != own.gameObject))
                {
                    var (x, y) = Overlap(own.bounds, other.bounds);
                    bool trigger = own.isTrigger || other.isTrigger;
                    if (trigger ? x > 0 && y > 0 : x > -0.001f && y > -0.001f && Math.Max(x, y) > 0)
                        now.Add(own.id < other.id ? (own, other, trigger) : (other, own, trigger));
                }
            foreach (var p in pairs.Where(p => !now.Contains(p))) Send(p, "Exit");
            foreach (var p in now) Send(p, pairs.Contains(p) ? "Stay" : "Enter");
            pairs = now;
        }

        static void Send((Collider2D a, Collider2D b, bool trigger) pair, string kind)
        {
            string message = "On" + (pair.trigger ? "Trigger" : "Collision") + kind + "2D";
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().Where(s => s).ToList())
                    Host.Send(script, message, pair.trigger ? other : new Collision2D { gameObject = other.gameObject });
        }

        static List<Collider2D> Colliders() =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        static bool InMask(Collider2D c, int layerMask) => (layerMask & 1 << c.gameObject.layer) != 0;

        static (float x, float y) Overlap(Bounds a, Bounds b) =>
            (Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x), Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y));
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool flipX;
        public Sprite sprite;
        public Bounds bounds => transform.box;
    }

    public class Sprite : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => flags[name] = value;
        public bool GetBool(string name) => flags.GetValueOrDefault(name);
    }
}
