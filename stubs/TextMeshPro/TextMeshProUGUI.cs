// Stand-in for TMPro.TextMeshProUGUI: a UI text component; nothing is drawn here.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
