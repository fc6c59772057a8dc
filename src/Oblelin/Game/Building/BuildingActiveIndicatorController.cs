/*
 * Colors an indicator cube green when active and red otherwise by setting the _BaseColor shader
 * property on its renderer's material.
 */
namespace Oblelin.Game.Building
{
    using UnityEngine;
    
    public class BuildingActiveIndicatorController: MonoBehaviour
    {
        [SerializeField]
        private Renderer m_cubeRenderer;

        private const string COLOR_ID = "_BaseColor";

        public void SetIndicatorState(bool value)
        {
            m_cubeRenderer.material.SetColor(COLOR_ID, value ? Color.green : Color.red);
        }
    }
}
