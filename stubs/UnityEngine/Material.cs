// Stand-in for UnityEngine's Material, Shader, Texture, Texture2D and RenderTexture (Unity is not here):
// materials keep their properties by id (names map to ids through Shader.PropertyToID), Shader keeps
// global properties (cleared by Engine.Reset), textures are sizes only.
using System.Collections.Generic;

namespace UnityEngine
{
    // Property tables shared by Material and the Shader globals; colours and vectors share one table, as in Unity.
    internal sealed class ShaderProperties
    {
        public readonly Dictionary<int, float> Floats = new Dictionary<int, float>();
        public readonly Dictionary<int, Vector4> Vectors = new Dictionary<int, Vector4>();
        public readonly Dictionary<int, Texture> Textures = new Dictionary<int, Texture>();
        public readonly Dictionary<int, Matrix4x4> Matrices = new Dictionary<int, Matrix4x4>();

        public void CopyFrom(ShaderProperties o)
        {
            Clear();
            foreach (var p in o.Floats) Floats[p.Key] = p.Value;
            foreach (var p in o.Vectors) Vectors[p.Key] = p.Value;
            foreach (var p in o.Textures) Textures[p.Key] = p.Value;
            foreach (var p in o.Matrices) Matrices[p.Key] = p.Value;
        }

        public void Clear() { Floats.Clear(); Vectors.Clear(); Textures.Clear(); Matrices.Clear(); }
        public bool Has(int id) => Floats.ContainsKey(id) || Vectors.ContainsKey(id) || Textures.ContainsKey(id) || Matrices.ContainsKey(id);
        public float F(int id) => Floats.TryGetValue(id, out var v) ? v : 0f;
        public Vector4 V(int id) => Vectors.TryGetValue(id, out var v) ? v : new Vector4(0, 0, 0, 0);
        public Texture T(int id) => Textures.TryGetValue(id, out var v) ? v : null;
        public Matrix4x4 M(int id) => Matrices.TryGetValue(id, out var v) ? v : Matrix4x4.identity;
        public static Vector4 ToV(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        public static Color ToC(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
    }

    public partial class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        internal static readonly ShaderProperties globals = new ShaderProperties();

        static Shader() { Engine.OnReset += () => globals.Clear(); }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }

        public static void SetGlobalFloat(string name, float value) => globals.Floats[PropertyToID(name)] = value;
        public static void SetGlobalFloat(int id, float value) => globals.Floats[id] = value;
        public static void SetGlobalInt(string name, int value) => globals.Floats[PropertyToID(name)] = value;
        public static void SetGlobalVector(string name, Vector4 value) => globals.Vectors[PropertyToID(name)] = value;
        public static void SetGlobalVector(int id, Vector4 value) => globals.Vectors[id] = value;
        public static void SetGlobalColor(string name, Color value) => globals.Vectors[PropertyToID(name)] = ShaderProperties.ToV(value);
        public static void SetGlobalTexture(string name, Texture value) => globals.Textures[PropertyToID(name)] = value;
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => globals.Matrices[PropertyToID(name)] = value;
        public static float GetGlobalFloat(string name) => globals.F(PropertyToID(name));
        public static float GetGlobalFloat(int id) => globals.F(id);
        public static int GetGlobalInt(string name) => (int)globals.F(PropertyToID(name));
        public static Vector4 GetGlobalVector(string name) => globals.V(PropertyToID(name));
        public static Color GetGlobalColor(string name) => ShaderProperties.ToC(globals.V(PropertyToID(name)));
        public static Texture GetGlobalTexture(string name) => globals.T(PropertyToID(name));
        public static Matrix4x4 GetGlobalMatrix(string name) => globals.M(PropertyToID(name));
    }

    public partial class Material : Object
    {
        internal readonly ShaderProperties props = new ShaderProperties();
        readonly HashSet<string> keywords = new HashSet<string>();
        internal Renderer owner; // the renderer that made this copy through Renderer.material
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { name = source.name; CopyFrom(source, true); }

        void CopyFrom(Material source, bool withShader)
        {
            if (withShader) shader = source.shader;
            props.CopyFrom(source.props);
            keywords.Clear();
            keywords.UnionWith(source.keywords);
            renderQueue = source.renderQueue;
        }

        public void CopyPropertiesFromMaterial(Material source) => CopyFrom(source, false);
        protected internal override Object CloneForInstantiate() => new Material(this);

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public string[] shaderKeywords { get => new List<string>(keywords).ToArray(); set { keywords.Clear(); keywords.UnionWith(value); } }

        public bool HasProperty(string name) => props.Has(Shader.PropertyToID(name));
        public bool HasProperty(int id) => props.Has(id);
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        public void SetFloat(string name, float value) => props.Floats[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => props.Floats[id] = value;
        public void SetInt(string name, int value) => props.Floats[Shader.PropertyToID(name)] = value;
        public void SetInt(int id, int value) => props.Floats[id] = value;
        public void SetVector(string name, Vector4 value) => props.Vectors[Shader.PropertyToID(name)] = value;
        public void SetVector(int id, Vector4 value) => props.Vectors[id] = value;
        public void SetColor(string name, Color value) => props.Vectors[Shader.PropertyToID(name)] = ShaderProperties.ToV(value);
        public void SetColor(int id, Color value) => props.Vectors[id] = ShaderProperties.ToV(value);
        public void SetTexture(string name, Texture value) => props.Textures[Shader.PropertyToID(name)] = value;
        public void SetTexture(int id, Texture value) => props.Textures[id] = value;
        public void SetMatrix(string name, Matrix4x4 value) => props.Matrices[Shader.PropertyToID(name)] = value;
        public void SetMatrix(int id, Matrix4x4 value) => props.Matrices[id] = value;

        public float GetFloat(string name) => props.F(Shader.PropertyToID(name));
        public float GetFloat(int id) => props.F(id);
        public int GetInt(string name) => (int)props.F(Shader.PropertyToID(name));
        public int GetInt(int id) => (int)props.F(id);
        public Vector4 GetVector(string name) => props.V(Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => props.V(id);
        public Color GetColor(string name) => ShaderProperties.ToC(props.V(Shader.PropertyToID(name)));
        public Color GetColor(int id) => ShaderProperties.ToC(props.V(id));
        public Texture GetTexture(string name) => props.T(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => props.T(id);
        public Matrix4x4 GetMatrix(string name) => props.M(Shader.PropertyToID(name));
        public Matrix4x4 GetMatrix(int id) => props.M(id);
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public partial class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();
        public static RenderTexture active;
        public int depth;

        static RenderTexture() { Engine.OnReset += () => { active = null; pool.Clear(); }; }

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }

        // Reuses a released texture of the same size, as Unity's pool does.
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            int i = pool.FindIndex(t => t.width == width && t.height == height && t.depth == depthBuffer);
            if (i < 0) return new RenderTexture(width, height, depthBuffer);
            var rt = pool[i];
            pool.RemoveAt(i);
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture rt) { if (rt != null && !pool.Contains(rt)) pool.Add(rt); }
    }
}
