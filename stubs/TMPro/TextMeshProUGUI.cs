// Stand-in for TextMesh Pro: TextMeshProUGUI, a TextMesh Pro label on a UI canvas.
namespace TMPro
{
    /// <summary>A TextMesh Pro label in the UI.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
