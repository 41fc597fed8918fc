// Stand-in for UnityEngine's Rigidbody and 2D colliders/collision data (Unity is not here): plain holders, no
// simulation; MovePosition places the body at once.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;

        /// <summary>
        /// The bodies of these methods are empty, so forces, torques and explosions are ignored
        /// here. Unity applies them to the body in the physics step.
        /// </summary>
        public void AddForce(Vector3 _force, ForceMode _mode = ForceMode.Force) { }
        public void AddTorque(Vector3 _torque, ForceMode _mode = ForceMode.Force) { }
        public void AddExplosionForce(float _explosionForce, Vector3 _explosionPosition, float _explosionRadius) { }

        public void MovePosition(Vector3 _position)
        {
            transform.position = _position;
        }
    }

    public class Collider2D : Behaviour { }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }
}
