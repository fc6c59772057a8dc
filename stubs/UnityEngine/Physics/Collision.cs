// Stand-in for UnityEngine.Collision: a contact report; the physics stand-in never makes one.
namespace UnityEngine
{
    public class Collision
    {
        private readonly ContactPoint[] m_Contacts = new ContactPoint[0];

        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public int contactCount => m_Contacts.Length;

        public ContactPoint GetContact(int index) => m_Contacts[index];
    }
}
