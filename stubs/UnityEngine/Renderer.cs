// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and MeshFilter (what draws an object).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        internal override bool IsEnabled { get { return enabled; } }
        private Material[] shared = new Material[0];
        private bool ownCopies; // true once `materials` has made this renderer its own copies

        public Material[] sharedMaterials
        {
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); ownCopies = false; }
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                Material[] m = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
                m[0] = value;
                sharedMaterials = m;
            }
        }

        // Reading these gives the renderer copies of its shared materials, made on first use.
        public Material[] materials
        {
            get { MakeOwnCopies(); return (Material[])shared.Clone(); }
        }

        private void MakeOwnCopies()
        {
            if (ownCopies) return;
            shared = Array.ConvertAll(shared, m => m == null ? null : new Material(m));
            ownCopies = true;
        }

        // An instantiated copy starts from the original's materials and makes its own copies when asked.
        protected internal override void OnCloned()
        {
            ownCopies = false;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
