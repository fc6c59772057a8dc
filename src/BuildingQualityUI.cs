/*
 * Shows a building's quality as stars and a number, and sets every visible state from the points
 * alone, so repeated Setup calls need no reset.
 */
using Oblelin.Game.BaseCamp;
using TMPro;
using UnityEngine;

public class BuildingQualityUI : MonoBehaviour
{
    [SerializeField] private GameObject m_star012Group;
    [SerializeField] private GameObject m_star1; 
    [SerializeField] private GameObject m_star2; 
    [SerializeField] private GameObject m_star3Group; 
    [SerializeField] private TextMeshProUGUI m_buildingQuality0; 
    [SerializeField] private TextMeshProUGUI m_buildingQuality12; 
    [SerializeField] private TextMeshProUGUI m_buildingQuality3;

    public void Setup(float points)
    {
        // Example: 0 shows only the 0-star group and its label; 30 shows star 1 and the middle
        // label; 75 shows star 2; 120 shows the 3-star group with both the middle and top labels
        // active, because the middle label only needs points above 0.
        m_star3Group.SetActive(points >= 100);
        m_star012Group.SetActive(points < 100);
        m_star1.SetActive(points > 0 && points < 50);
        m_star2.SetActive(points > 49 && points < 100);
        m_buildingQuality0.gameObject.SetActive(points == 0);
        m_buildingQuality12.gameObject.SetActive(points > 0);
        m_buildingQuality3.gameObject.SetActive(points > 99);
        m_buildingQuality12.text = points.ToString();
        m_buildingQuality3.text = points.ToString();
    }
}
