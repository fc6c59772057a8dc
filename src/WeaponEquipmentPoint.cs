/*
 * Marks a point where a weapon can be equipped, storing a point type, a position and a rotation
 * given as Euler angles, all set in the inspector.
 */
using UnityEngine;

public class WeaponEquipmentPoint : MonoBehaviour
{
    [SerializeField] private WeaponEquipmentPointType m_weaponEquipmentPointType;
    [SerializeField] private Vector3 m_weaponEquipmentPosition;
    [SerializeField] private Vector3 m_weaponEquipmentRotation;


    public WeaponEquipmentPointType GetWeaponEquipmentPointType()
    {
        return m_weaponEquipmentPointType;
    }

    public Vector3 GetWeaponEquipmentPosition()
    {
        return m_weaponEquipmentPosition;
    }

    public Quaternion GetWeaponEquipmentRotation()
    {
        // Converts the stored Euler angles, in degrees, to a Quaternion; for example (0, 90, 0)
        // gives a 90 degree turn around the y axis.
        return Quaternion.Euler(m_weaponEquipmentRotation.x, m_weaponEquipmentRotation.y, m_weaponEquipmentRotation.z);
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
