/*
 * Asset of spawn values for burning effects. It holds a per-Mesh lookup, serialized through Odin
 * because Unity cannot serialize dictionaries, plus default, minimum and maximum values that the
 * inspector keeps non-negative.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace  Game.Combat.Scripts.Weapons_New.VFX {
  [CreateAssetMenu(fileName = "BurningVFXConfig", menuName = "Weapons/VFXConfig/BurningVFXConfig")]
  public class BurningVFXConfig : SerializedScriptableObject {
    [OdinSerialize] private Dictionary<Mesh, float> m_meshToSpawn = new Dictionary<Mesh, float>();
    [SerializeField] [Min(0)] private float m_defaultSpawn;
    [SerializeField] [Min(0)] private float m_minSpawn;
    [SerializeField] [Min(0)] private float m_maxSpawn;

    public float DefaultSpawn => m_defaultSpawn;
    public float MinSpawn => m_minSpawn;
    public float MaxSpawn => m_maxSpawn;
    
    public Dictionary<Mesh, float> MeshToSpawn => m_meshToSpawn;
  }
}
