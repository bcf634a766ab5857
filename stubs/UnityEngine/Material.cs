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
        public float F(int id) => Floats.TryGetValue(id, out var v) ? v : 0f;
        public Vector4 V(int id) => Vectors.TryGetValue(id, out var v) ? v : new Vector4(0, 0, 0, 0);
        public Texture T(int id) => Textures.TryGetValue(id, out var v) ? v : null;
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
            // Any non-empty name gets a new Shader, cached by name, in this stub, while Unity's
            // Shader.Find gives null for a shader it does not know.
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
        public static float GetGlobalFloat(string name) => globals.F(PropertyToID(name));
    }

    public partial class Material : Object
    {
        internal readonly ShaderProperties props = new ShaderProperties();
        readonly HashSet<string> keywords = new HashSet<string>();
        internal Renderer owner; // the renderer that made this copy through Renderer.material
        public Shader shader;
        /// <summary>
        /// The queue starts at 2000 whatever the shader in this stub, while Unity reports the
        /// shader's own queue until a value is set.
        /// </summary>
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

        public void SetFloat(string name, float value) => props.Floats[Shader.PropertyToID(name)] = value;
        public void SetVector(string name, Vector4 value) => props.Vectors[Shader.PropertyToID(name)] = value;
        public void SetColor(string name, Color value) => props.Vectors[Shader.PropertyToID(name)] = ShaderProperties.ToV(value);
        public void SetTexture(string name, Texture value) => props.Textures[Shader.PropertyToID(name)] = value;
        public void SetMatrix(string name, Matrix4x4 value) => props.Matrices[Shader.PropertyToID(name)] = value;

        public float GetFloat(string name) => props.F(Shader.PropertyToID(name));
        public Vector4 GetVector(string name) => props.V(Shader.PropertyToID(name));
        public Color GetColor(string name) => ShaderProperties.ToC(props.V(Shader.PropertyToID(name)));
        public Texture GetTexture(string name) => props.T(Shader.PropertyToID(name));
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
        public static RenderTexture active;

        static RenderTexture() { Engine.OnReset += () => { active = null; }; }

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }
}
