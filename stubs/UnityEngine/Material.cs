// Stand-in for UnityEngine.Material (a colour that renderers share or copy).
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            color = source.color;
        }
    }
}
