// Stand-in for Unity's UnityEngine.UI.Text (headless, for this game's scripts): keeps its text and draws nothing.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}
