// Stand-in for UnityEngine's Camera, Light, QualitySettings, RenderSettings, Graphics, GL and Gizmos (Unity is
// not here): nothing is drawn; the camera does its projection math (OpenGL conventions, aspect from Screen),
// QualitySettings keeps three levels with their own shadow distance, RenderSettings keeps the scene's lighting
// and fog. Statics are put back by Engine.Reset. Hosts/tests read QualitySettings.GetQualityLevel()
// and QualitySettings.shadowDistance.

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1 }
    public enum RenderingPath { UsePlayerSettings = -1 }
    public enum LightShadows { None, Soft = 2 }
    public enum FogMode { ExponentialSquared = 3 }

    public partial class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture;
        float? aspectSet;

        public float aspect
        {
            get => aspectSet ?? (targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Mathf.Max(1, Screen.height));
            set => aspectSet = value;
        }

        // The enabled camera tagged MainCamera, else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), n = nearClipPlane, r = farClipPlane;
                var m = new Matrix4x4();
                m.m00 = f / aspect;
                m.m11 = f;
                m.m22 = -(r + n) / (r - n);
                m.m23 = -2f * r * n / (r - n);
                m.m32 = -1f;
                return m;
            }
        }

        // World to camera space: x right, y up, looking down -z, no scale.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var q = transform.rotation; var p = transform.position;
                Vector3 x = q * Vector3.right, y = q * Vector3.up, z = -(q * Vector3.forward);
                var m = new Matrix4x4();
                m.m00 = x.x; m.m01 = x.y; m.m02 = x.z; m.m03 = -Vector3.Dot(x, p);
                m.m10 = y.x; m.m11 = y.y; m.m12 = y.z; m.m13 = -Vector3.Dot(y, p);
                m.m20 = z.x; m.m21 = z.y; m.m22 = z.z; m.m23 = -Vector3.Dot(z, p);
                m.m33 = 1f;
                return m;
            }
        }

        // x, y in 0..1 across the view, z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var v = worldToCameraMatrix;
            var p = projectionMatrix;
            float vx = v.m00 * position.x + v.m01 * position.y + v.m02 * position.z + v.m03;
            float vy = v.m10 * position.x + v.m11 * position.y + v.m12 * position.z + v.m13;
            float vz = v.m20 * position.x + v.m21 * position.y + v.m22 * position.z + v.m23;
            float cx = p.m00 * vx + p.m01 * vy + p.m02 * vz + p.m03;
            float cy = p.m10 * vx + p.m11 * vy + p.m12 * vz + p.m13;
            float w = p.m30 * vx + p.m31 * vy + p.m32 * vz + p.m33;
            return new Vector3(cx / w * 0.5f + 0.5f, cy / w * 0.5f + 0.5f, -vz);
        }

        // From the near plane through the pixel, along the view (screen size from the target texture, else Screen).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
            float x = pos.x / w * 2f - 1f, y = pos.y / h * 2f - 1f;
            var inv = Matrix4x4.Inverse(projectionMatrix * worldToCameraMatrix);
            Vector4 a = inv * new Vector4(x, y, -1f, 1f), b = inv * new Vector4(x, y, 1f, 1f);
            Vector3 near = new Vector3(a.x, a.y, a.z) / a.w, far = new Vector3(b.x, b.y, b.z) / b.w;
            return new Ray(near, far - near);
        }
    }

    public partial class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public LightShadows shadows = LightShadows.None;
        public float shadowStrength = 1f, shadowBias = 0.05f, shadowNormalBias = 0.4f;
    }

    public sealed partial class QualitySettings
    {
        static readonly string[] levelNames = { "High", "Medium", "Low" };
        static readonly float[] levelShadowDistances = { 500f, 250f, 120f };
        static int level;

        static QualitySettings() { Engine.OnReset += Reset; Reset(); }
        static void Reset() { level = 0; shadowDistance = levelShadowDistances[0]; }

        public static float shadowDistance;

        public static int GetQualityLevel() => level;

        // Switching applies the level's own settings (its shadow distance); an unknown index is ignored.
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            if (index < 0 || index >= levelNames.Length) { Debug.LogWarning("QualitySettings: no quality level " + index); return; }
            level = index;
            shadowDistance = levelShadowDistances[index];
        }
    }

    public sealed partial class RenderSettings
    {
        static RenderSettings() { Engine.OnReset += Reset; Reset(); }

        static void Reset()
        {
            fog = false; fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); fogMode = FogMode.ExponentialSquared; fogDensity = 0.01f;
            fogStartDistance = 0f; fogEndDistance = 300f;
            ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f); ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1f);
            ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1f); ambientIntensity = 1f; skybox = null; sun = null;
        }

        public static bool fog;
        public static Color fogColor, ambientSkyColor, ambientEquatorColor, ambientGroundColor;
        public static FogMode fogMode;
        public static float fogDensity, fogStartDistance, fogEndDistance, ambientIntensity;
        public static Material skybox;
        public static Light sun;
    }

    public partial class Graphics
    {
        // Nothing is drawn.
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public sealed partial class GL
    {
        // The stand-in is an OpenGL-like device: the projection matrix is used as it is.
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }

    public partial class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
