/*
 * Persisted per-spawner record holding how many times the spawner has dropped loot, and whether
 * one drop should disable it for good (the inverse of the spawner's reset flag).
 */
using System;
using UnityEngine;

[Serializable]
public class LootSpawnerData
{
    [SerializeField] private int m_opened;
    public int Opened { get { return m_opened; } set { m_opened = value; } }
    
    [SerializeField] private bool m_oneTimeOpen;
    public bool OneTimeOpen { get { return m_oneTimeOpen; } }

    public void Setup(LootSpawnerLogic logic)
    {
        m_opened = 0;
        m_oneTimeOpen = !logic.ResetStateAfterZoneReload;
    }
}
