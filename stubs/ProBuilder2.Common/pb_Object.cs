// Stand-in for ProBuilder2.Common (editable meshes made of quad faces, and the plane generator).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProBuilder2.Common
{
    public enum Axis { Right, Left, Up, Forward, Backward }

    public static class pb_Constant
    {
        private static Material defaultMaterial;

        public static Material DefaultMaterial
        {
            get { return defaultMaterial ?? (defaultMaterial = new Material { name = "Default" }); }
        }
    }

    public class pb_Face
    {
        public int[] indices;           // two triangles
        public int[] distinctIndices;   // the face's vertices, each once
        public Material material;

        public pb_Face(int[] indices)
        {
            this.indices = indices;
            distinctIndices = indices.Distinct().ToArray();
        }
    }

    public class pb_Object : Component
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
        public pb_Face[] faces = new pb_Face[0];

        public void SetFaceMaterial(pb_Face[] faces, Material material)
        {
            foreach (pb_Face f in faces)
                f.material = material;
        }

        public void SetFaceColor(pb_Face face, Color color)
        {
            foreach (int i in face.distinctIndices)
                colors[i] = color;
        }

        // Builds the mesh (one triangle list) and gives the renderer the faces' materials.
        public void ToMesh()
        {
            // All faces go into one triangle list, while the renderer may get several materials.
            // ProBuilder itself builds one submesh per material.
            List<int> triangles = new List<int>();
            List<Material> materials = new List<Material>();
            foreach (pb_Face f in faces)
            {
                triangles.AddRange(f.indices);
                if (!materials.Contains(f.material)) materials.Add(f.material);
            }
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter.sharedMesh == null) filter.sharedMesh = new Mesh { name = "pb_Mesh" };
            filter.sharedMesh.vertices = (Vector3[])vertices.Clone();
            filter.sharedMesh.triangles = triangles.ToArray();
            GetComponent<MeshRenderer>().sharedMaterials = materials.ToArray();
        }

        public void Refresh()
        {
            // Only the colours are pushed to the mesh here. ProBuilder's Refresh also recomputes
            // UVs, normals and tangents.
            RefreshColors();
        }

        public void RefreshColors()
        {
            GetComponent<MeshFilter>().sharedMesh.colors = (Color[])colors.Clone();
        }
    }

    public static class pb_ShapeGenerator
    {
        // A width x height plane centred on the origin, facing `axis`, cut into (widthCuts+1) x (heightCuts+1) quads,
        // each with its own four vertices.
        public static pb_Object PlaneGenerator(float width, float height, int widthCuts, int heightCuts, Axis axis, bool smooth)
        {
            int cols = widthCuts + 1, rows = heightCuts + 1;
            List<Vector3> verts = new List<Vector3>();
            List<pb_Face> faces = new List<pb_Face>();
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    int n = verts.Count;
                    for (int k = 0; k < 4; k++)
                    {
                        float u = width * ((c + k % 2) / (float)cols - 0.5f);
                        float v = height * ((r + k / 2) / (float)rows - 0.5f);
                        verts.Add(PlanePoint(u, v, axis));
                    }
                    faces.Add(new pb_Face(new[] { n, n + 2, n + 1, n + 1, n + 2, n + 3 }));
                }
            }
            GameObject go = new GameObject("Plane");
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            pb_Object pb = go.AddComponent<pb_Object>();
            pb.vertices = verts.ToArray();
            pb.colors = new Color[verts.Count];
            for (int i = 0; i < pb.colors.Length; i++) pb.colors[i] = Color.white;
            pb.faces = faces.ToArray();
            pb.SetFaceMaterial(pb.faces, pb_Constant.DefaultMaterial);
            pb.ToMesh();
            pb.Refresh();
            return pb;
        }

        private static Vector3 PlanePoint(float u, float v, Axis axis)
        {
            switch (axis)
            {
                case Axis.Right: case Axis.Left: return new Vector3(0f, v, u);
                case Axis.Forward: case Axis.Backward: return new Vector3(u, v, 0f);
                default: return new Vector3(u, 0f, v);
            }
        }
    }
}
