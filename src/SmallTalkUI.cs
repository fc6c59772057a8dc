/*
 * Sizes a speech bubble to its text. Short text keeps its natural width, while longer text wraps
 * at 300 units and takes the wrapped height. The outer rect gets the text width plus a 20-unit
 * margin.
 */
using TMPro;
using UnityEngine;

public class SmallTalkUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_text;

    private const float MAX_WIDTH = 300f;
    private const float MARGIN = 20f;

    public void Setup(string text)
    {
        m_text.text = text;

        float preferredWidth = m_text. preferredWidth;
        float preferredHeight = m_text. preferredHeight;

        // Long text is capped at MAX_WIDTH, and its height is taken from the layout wrapped
        // at that width.
        if (preferredWidth > MAX_WIDTH)
        {
            // Recomputes the height for text laid out at MAX_WIDTH. Example: a natural width of
            // 450 becomes 300 wide with a taller height, and the bubble is 320 wide.
            preferredHeight = m_text.GetPreferredValues(text, MAX_WIDTH, 0f).y;
            m_text.GetComponent<RectTransform>().sizeDelta = new Vector2(MAX_WIDTH, preferredHeight);
        }
        else
        {
            m_text.GetComponent<RectTransform>().sizeDelta = new Vector2(preferredWidth, preferredHeight);
        }

        GetComponent<RectTransform>().sizeDelta = new Vector2( m_text.GetComponent<RectTransform>().sizeDelta.x + MARGIN, preferredHeight );
    }
}
