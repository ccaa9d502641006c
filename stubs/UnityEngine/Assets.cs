// Stand-in for the game engine (Unity): saved preferences, resources, downloads, logging and the
// asset types the scripts touch (textures, sprites, materials, meshes). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public static class Debug
    {
        // A release build, like the player the start stands for.
        public static bool isDebugBuild;
        public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
        public static void LogError(object message) { Engine.Print("Error: " + message); }
    }

    // Kept in a file the start names (PlayerPrefs.FilePath), written on every change so a save outlives a run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string filePath;

        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values.Clear();
                if (filePath == null || !File.Exists(filePath))
                    return;
                foreach (string line in File.ReadAllLines(filePath))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                        values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            // Values are stored as text whatever their type, so GetString on a key set by SetInt
            // returns its digits, whereas Unity returns the default.
            return values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        static void Set(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void Save()
        {
            if (filePath == null)
                return;
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in values)
                sb.Append(pair.Key).Append('\t').Append(pair.Value.Replace("\\", "\\\\").Replace("\n", "\\n")).Append('\n');
            File.WriteAllText(filePath, sb.ToString());
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always done one frame after creation in this stub, whereas in Unity the time depends on
        /// the work.
        /// </summary>
        internal int readyFrame = Engine.FrameCount + 1;

        public bool isDone
        {
            get { return Engine.FrameCount >= readyFrame; }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;

        public Object asset
        {
            // Gives null until isDone, whereas Unity's asset property finishes the load at once
            // and returns it. LoadAsync here has already loaded synchronously.
            get { return isDone ? loaded : null; }
        }
    }

    // Assets by path, registered by the start as the engine's Resources folders would hold them.
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        internal static void Clear()
        {
            assets.Clear();
        }

        public static Object Load(string path)
        {
            return assets.TryGetValue(path, out Object asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return new ResourceRequest { loaded = Load(path) };
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { loaded = Load<T>(path) };
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Frees nothing here, whereas Unity unloads assets that are no longer referenced.
            return new AsyncOperation();
        }
    }

    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// format and mipChain are ignored in this stub.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        // Reads the size from a PNG header; other data leaves the texture as it is.
        public bool LoadImage(byte[] data)
        {
            // Only a PNG's width and height are read, and no pixels are decoded. JPG data, which
            // Unity also accepts, returns false here.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Color color = Color.white;

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (KeyValuePair<string, Texture> t in source.textures)
                textures[t.Key] = t.Value;
            foreach (KeyValuePair<string, Vector2> s in source.scales)
                scales[s.Key] = s.Value;
            foreach (KeyValuePair<string, Vector2> o in source.offsets)
                offsets[o.Key] = o.Value;
        }

        /// <summary>
        /// True only for texture properties that have been set, whereas Unity answers for every
        /// property the material's shader defines.
        /// </summary>
        public bool HasProperty(string property) { return textures.ContainsKey(property); }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
        public void SetTexture(string property, Texture texture) { textures[property] = texture; }
        public Vector2 GetTextureScale(string property) { return scales.TryGetValue(property, out Vector2 v) ? v : Vector2.one; }
        public void SetTextureScale(string property, Vector2 scale) { scales[property] = scale; }
        public Vector2 GetTextureOffset(string property) { return offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices)
                b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    // Drawn as a unit cube: its bounds are the object's position and scale.
    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60.0f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000.0f;
        public int cullingMask = -1;
        public int eventMask = -1;
        public Color backgroundColor = Color.black;

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float x = (2.0f * position.x / Screen.width - 1.0f) * tan * aspect;
            float y = (2.0f * position.y / Screen.height - 1.0f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1.0f));
        }
    }

    public static class RenderSettings
    {
        public static float ambientIntensity = 1.0f;
        public static Color ambientLight = Color.gray;
        public static Color fogColor = Color.gray;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    // The device's video player: prints what would play.
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Engine.Print("[Handheld] PlayFullScreenMovie " + path + " (" + controlMode + ")");
            return true;
        }
    }

    // A download: file:// paths (a query string is ignored) are read at once, http(s) through .NET's
    // client; a URL with no scheme names a file under localRoot, a folder the start sets.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        public static string localRoot = "";
        readonly Task<byte[]> download;
        readonly string url;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                download = client.GetByteArrayAsync(url);
                return;
            }
            string path = url.StartsWith("file://") ? url.Substring(7) : Path.Combine(localRoot, url);
            int query = path.IndexOf('?');
            if (query >= 0)
                path = path.Substring(0, query);
            try
            {
                download = Task.FromResult(File.ReadAllBytes(path));
            }
            catch (Exception e)
            {
                download = Task.FromException<byte[]>(e);
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public bool isDone
        {
            get { return download.IsCompleted; }
        }

        public string error
        {
            get
            {
                if (!download.IsCompleted || !download.IsFaulted)
                    return null;
                return download.Exception.GetBaseException().Message;
            }
        }

        public byte[] bytes
        {
            get { return isDone && !download.IsFaulted ? download.Result : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2) { name = url };
                // Gives null for data that is not a PNG, whereas Unity returns a small
                // question-mark texture.
                return t.LoadImage(bytes) ? t : null;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            tex.LoadImage(bytes);
        }

        /// <summary>
        /// Does nothing here, so an HTTP download carries on, whereas Unity's Dispose aborts it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
