// Stand-in for UnityEngine.TextMesh and TextAnchor (3D text; the text is kept, not drawn).
namespace UnityEngine
{
    public enum TextAnchor { MiddleCenter }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public Color color = Color.white;
        public TextAnchor anchor;
    }
}
