/*
 * A database-stored config asset holding the starting happiness for employees. It also holds the
 * min/max bounds from which item and talk happiness bonus durations are randomly rolled.
 */
using Oblelin.Engine.Database;

using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Config/HappinessBonusConfig")]
public class HappinessBonusConfig : DatabaseObject
{
    [SerializeField]
    private int m_employeeInitHappiness = 100;
    public int EmployeeInitHappiness => m_employeeInitHappiness;

    [SerializeField]
    private int m_itemHappinessBonusDurationMin;

    [SerializeField]
    private int m_itemHappinessBonusDurationMax;

    [SerializeField]
    private int m_talkHappinessBonusDurationMin;

    [SerializeField]
    private int m_talkHappinessBonusDurationMax;

    public int GetItemHappinessBonusDuration()
    {
        // Unity's integer Random.Range excludes the upper bound, so bounds 2 and 5 yield 2, 3 or
        // 4. Equal bounds return that value.
        return UnityEngine.Random.Range(m_itemHappinessBonusDurationMin, m_itemHappinessBonusDurationMax);
    }

    public int GetTalkHappinessBonusDuration()
    {
        return UnityEngine.Random.Range(m_talkHappinessBonusDurationMin, m_talkHappinessBonusDurationMax);
    }
}
