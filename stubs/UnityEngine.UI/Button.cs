// Stand-in for UnityEngine.UI.Button (whether it can be pressed; the host sends what a click does).
namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
