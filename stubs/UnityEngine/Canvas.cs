// Stand-in for UnityEngine.Canvas (the root of a UI; shown while enabled).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { }
}
