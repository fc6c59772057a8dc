/*
 * Single scene instance that parents HUD elements under one root canvas, either by instantiating
 * prefabs there or by reparenting existing instances.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    public class HUDManager : MonoSingleton<HUDManager>
    {
        [SerializeField] private Canvas m_rootCanvas;

        public Transform Container => m_rootCanvas.transform;

        public TComponent Instantiate<TComponent>(TComponent prefab) where TComponent : Component
        {
            return Object.Instantiate(prefab, m_rootCanvas.transform);
        }

        public GameObject Instantiate(GameObject prefab)
        {
            return Object.Instantiate(prefab, m_rootCanvas.transform);
        }

        public void Add(GameObject instance)
        {
            // Passing false keeps the element's local position, rotation and scale instead of
            // preserving its world placement.
            instance.transform.SetParent(m_rootCanvas.transform, false);
        }
    }
}
