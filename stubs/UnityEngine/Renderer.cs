// Stand-in for UnityEngine's Renderer, MeshRenderer, SkinnedMeshRenderer, Mesh and MeshFilter (Unity is not here):
// nothing is drawn; renderers keep their materials (material/materials copy the shared ones once per renderer,
// as Unity does), skinned renderers keep blend shape weights, meshes keep their arrays (reads return copies).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        Material[] mats = new Material[0]; // replaced, never changed in place
        public bool enabled = true;

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { var m = (Material[])mats.Clone(); if (m.Length == 0) m = new Material[1]; m[0] = value; mats = m; }
        }

        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = value == null ? new Material[0] : (Material[])value.Clone(); }

        // Reading gives this renderer's own copy of the shared material, made on the first read.
        public Material material
        {
            get { Own(0); return sharedMaterial; }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
            set => sharedMaterials = value;
        }

        void Own(int i)
        {
            if (i >= mats.Length || mats[i] == null || mats[i].owner == this) return;
            var m = (Material[])mats.Clone();
            m[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)", owner = this };
            mats = m;
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SkinnedMeshRenderer : Renderer
    {
        float[] weights = new float[0]; // replaced, never changed in place

        public void SetBlendShapeWeight(int index, float value)
        {
            var w = new float[System.Math.Max(weights.Length, index + 1)];
            weights.CopyTo(w, 0);
            w[index] = value;
            weights = w;
        }

        public float GetBlendShapeWeight(int index) => index < weights.Length ? weights[index] : 0f;
    }

    public partial class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Color[] cols = new Color[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];
        internal MeshFilter owner; // the filter that made this copy through MeshFilter.mesh
        public Bounds bounds;

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = Copy(value); RecalculateBounds(); } }
        public int[] triangles { get => (int[])tris.Clone(); set => tris = value == null ? new int[0] : (int[])value.Clone(); }
        public Color[] colors { get => (Color[])cols.Clone(); set { if (Fits(value, "colors")) cols = Copy(value); } }

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        // As in Unity, a per-vertex array must be empty or match the vertex count, else it is refused.
        bool Fits<T>(T[] a, string what)
        {
            if (a == null || a.Length == 0 || a.Length == verts.Length) return true;
            Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (var v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Area-weighted face normals summed per vertex.
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                var f = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
                n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }

        internal Mesh CopyFor(MeshFilter filter) => new Mesh
        {
            name = name + " Instance", verts = verts, norms = norms, cols = cols, uvs = uvs, tris = tris, bounds = bounds, owner = filter
        };
    }

    public partial class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // Reading gives this filter's own copy of the shared mesh, made on the first read.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null) sharedMesh = new Mesh { owner = this };
                else if (sharedMesh.owner != this) sharedMesh = sharedMesh.CopyFor(this);
                return sharedMesh;
            }
            set => sharedMesh = value;
        }
    }
}
