/*
 * A base behaviour that, on Start, draws a random value for each allowed axis within its
 * serialized range. It passes the resulting vector to the subclass, which applies it to the
 * transform.
 */
using Unity.Mathematics;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Oblelin.Game.ResourceNodes
{
    public abstract class RandomTransformHandler : MonoBehaviour
    {
        [SerializeField] private bool3 m_allowedAxises;
        [SerializeField] private float m_fromX, m_toX, m_fromY, m_toY, m_fromZ, m_toZ;

        protected abstract void ApplyRandomValues(Vector3 randomValues);

        private bool XIsAllowed() => m_allowedAxises.x;
        private bool YIsAllowed() => m_allowedAxises.y;
        private bool ZIsAllowed() => m_allowedAxises.z;

        protected virtual void Start() => Perform();
        
        private void Perform()
        {
            // A disallowed axis gets 0, which flattens that axis for a scale subclass.
            var randomValues = new Vector3(m_allowedAxises.x ? Random.Range(m_fromX, m_toX) : 0f,
                m_allowedAxises.y ? Random.Range(m_fromY, m_toY) : 0f,
                m_allowedAxises.z ? Random.Range(m_fromZ, m_toZ) : 0f);
            ApplyRandomValues(randomValues);
        }
    }
}
