// Stand-in for the Unity engine (not Unity's code): colliders and rigidbodies (boxes for the physics stand-in).
namespace UnityEngine
{
    // A collider takes part in triggers, raycasts and particle hits while it is enabled and its object
    // is active; it registers itself with Physics when it is created.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider()
        {
            Physics.Register(this);
        }

        // The box in the object's own space: centre and size before scale and rotation.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = new Vector3(0f, 0f, 0f);
            size = new Vector3(0f, 0f, 0f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = new Vector3(0f, 0f, 0f);
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override void LocalBox(out Vector3 boxCenter, out Vector3 boxSize)
        {
            boxCenter = center;
            boxSize = size;
        }
    }

    // Tested as the box around it. direction: 0 = x, 1 = y, 2 = z is the long axis.
    public class CapsuleCollider : Collider
    {
        public Vector3 center = new Vector3(0f, 0f, 0f);
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override void LocalBox(out Vector3 boxCenter, out Vector3 boxSize)
        {
            float width = 2f * radius, length = height > width ? height : width;
            boxCenter = center;
            boxSize = new Vector3(direction == 0 ? length : width, direction == 1 ? length : width, direction == 2 ? length : width);
        }
    }

    // Colliders on its object and below it are the moving side of trigger pairs. Bodies never sleep here.
    public class Rigidbody : Component
    {
        public Rigidbody()
        {
            Physics.AddBody(this);
        }

        public void WakeUp()
        {
        }
    }
}
