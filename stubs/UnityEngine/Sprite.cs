// Stand-in for UnityEngine.Sprite (a named image; the art itself is not loaded).
namespace UnityEngine
{
    public class Sprite : Object { }
}
