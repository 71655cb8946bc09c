// Stand-in for cakeslice.Outline (marks an object for an outline in one of the outline colours; nothing is drawn).
using UnityEngine;

namespace cakeslice
{
    public class Outline : MonoBehaviour
    {
        public int color;
    }
}
