/*
 * Turns one tutorial page marker's highlight on or off by activating or deactivating its diamond
 * image object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialNotchUI : MonoBehaviour
{
    //Properties
    [SerializeField] Image m_diamondImg;

    public void ToggleHighlight(bool enabled)
    {
        m_diamondImg.gameObject.SetActive(enabled);
    }
}
