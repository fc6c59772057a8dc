/*
 * Singleton asset holding the starting cap on hires and an ordered list of base NPC configs, both
 * set in the editor.
 */
using Oblelin.Engine;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Visitor/BaseNPCSpawnOrderConifg")]
public class BaseNPCSpawnOrderConifg : SingletonScriptableObject<BaseNPCSpawnOrderConifg>
{
    [SerializeField]
    private int m_initialMaxHiring;

    [SerializeField]
    private List<BaseNPCConfig> m_baseNPCSpawnOrderList;

    public int InitialMaxHiring => m_initialMaxHiring;
    public List<BaseNPCConfig> BaseNPCSpawnOrderList => m_baseNPCSpawnOrderList;
}
