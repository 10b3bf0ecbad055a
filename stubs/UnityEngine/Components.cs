// Stand-in for the Unity engine's built-in components (UnityEngine): renderers, colliders, the
// orthographic camera and text. Written from what the game calls, not Unity's code.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    /// <summary>
    /// Unlike Unity's read-only Renderer.bounds, which is worked out from the mesh and transform,
    /// these bounds are a plain field and do not follow the object.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        // Set by whoever builds the object, as the sprite's art would
        public Bounds bounds;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;

        public abstract Bounds bounds { get; }

        // Where the ray enters the bounds, within maxDistance
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Bounds box = bounds;
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float origin = ray.origin[i], direction = ray.direction[i];
                if (Mathf.Abs(direction) < 1e-6f)
                {
                    if (origin < box.min[i] || origin > box.max[i])
                        return false;
                    continue;
                }
                float t1 = (box.min[i] - origin) / direction, t2 = (box.max[i] - origin) / direction;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far)
                    return false;
            }
            hitInfo.distance = near;
            hitInfo.point = ray.origin + ray.direction * near;
            return enabled;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds box = bounds;
            return new Vector3(Math.Clamp(position.x, box.min.x, box.max.x), Math.Clamp(position.y, box.min.y, box.max.y), Math.Clamp(position.z, box.min.z, box.max.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size;

        /// <summary>
        /// Unlike Unity, which adds the collider's center offset and the transform's scale, these
        /// bounds sit on the position with the bare size.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    // An orthographic camera looking down +z at its position
    public class Camera : Component
    {
        public float orthographicSize = 5f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = orthographicSize * 2 / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * unit, center.y + (position.y - Screen.height / 2f) * unit, center.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), new Vector3(0, 0, 1));
        }
    }

    [RequireComponent(typeof(Renderer))]
    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }
}
