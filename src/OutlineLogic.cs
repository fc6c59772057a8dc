/*
 * Collects every OutlineObject under this object, including inactive ones, initializes them on
 * Awake, then toggles visibility or sets colour on all of them at once.
 */
using Knife.HDRPOutline.Core;
using UnityEngine;

public class OutlineLogic : MonoBehaviour
{
    OutlineObject[] m_outlines;

    private void Awake()
    {
        Setup();
    }

    /// <summary>
    /// Calling Setup again collects and initializes outlines added since.
    /// </summary>
    public void Setup()
    {
        m_outlines = GetComponentsInChildren<OutlineObject>(true);
        foreach (var outline in m_outlines)
        {
            outline.Initialize();
        }
    }

    public void EnableOutline()
    {
        foreach (var outline in m_outlines)
        {
            outline.IsShowing = true;
        }
    }

    public void DisableOutline()
    {
        foreach (var outline in m_outlines)
        {
            outline.IsShowing = false;
        }
    }

    public void SetColor(Color color)
    {
        foreach (var outline in m_outlines)
        {
            outline.Color = color;
        }
    }
}
