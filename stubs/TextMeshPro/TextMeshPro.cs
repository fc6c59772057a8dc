// Stand-in for TMPro.TextMeshPro: a world-space text component; nothing is drawn here.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
