// Stand-in for UnityEngine.Font (a named font with the material its glyphs draw with).
namespace UnityEngine
{
    public class Font : Object
    {
        public Material material;

        public Font() { }

        public Font(string name)
        {
            this.name = name;
        }
    }
}
