// Stand-in for the Unity engine: the UI Text label (keeps its string; height estimated from its lines).
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;

        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }

        // One line of fontSize units per line of text; no wrapping is measured.
        public float preferredHeight => m_Text.Length == 0 ? 0 : m_Text.Split('\n').Length * m_FontSize;
    }
}
