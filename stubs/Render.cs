// Stand-in for the engine's cameras, rendering, animation and immediate GUI (UnityEngine). There is
// no renderer: these hold plain data that the host part can print.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float orthographicSize = 5;

        /// The enabled camera on the object named "Main Camera".
        public static Camera main
        {
            get { return GameObject.Find("Main Camera")?.GetComponent<Camera>(); }
        }

        float TanHalf { get { return Mathf.Sin(fieldOfView * Mathf.PI / 360) / Mathf.Cos(fieldOfView * Mathf.PI / 360); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var d = new Vector3((2 * pos.x / Screen.width - 1) * TanHalf * Aspect, (2 * pos.y / Screen.height - 1) * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * d);
        }

        internal bool Sees(Vector3 world)
        {
            var p = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            return p.z > 0.01f && Math.Abs(p.x / p.z) <= TanHalf * Aspect && Math.Abs(p.y / p.z) <= TanHalf;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material mat;
        internal bool ownMaterial;

        /// Each renderer gets its own instance on first use.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    mat = mat == null ? new Material() : Instantiate(mat);
                    ownMaterial = true;
                }
                return mat;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
        public Texture mainTexture;
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        // A fresh dictionary, so copies made by Instantiate keep their own values.
        public void SetFloat(string name, float value) { floats = new Dictionary<string, float>(floats) { [name] = value }; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Texture
    {
        byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = false)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * (format == TextureFormat.RGB24 ? 3 : 4)];
        }

        /// The screen has nothing drawn on it, so the pixels read stay black.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, pixels.Length == width * height * 3 ? ColorComponents.RedGreenBlue : ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public struct WebCamDevice
    {
        public string name;
    }

    /// A camera feed of the size asked for; the host part says which cameras there are.
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices = { new WebCamDevice { name = "Back Camera" } };
        public bool isPlaying;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            name = deviceName;
            width = requestedWidth;
            height = requestedHeight;
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// Alive for its duration after Play.
    public class ParticleSystem : Component
    {
        public float duration = 5;
        float playedAt = float.NegativeInfinity;
        public void Play() { playedAt = Time.time; }
        public bool IsAlive(bool withChildren) { return Time.time < playedAt + duration; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
    }

    /// The guide model's controller: Idle, Teching and Kiss (from Idle, back to Idle after kissLength).
    public class Animator : Behaviour
    {
        public float kissLength = 2;
        string state = "Idle";
        float stateTime;
        readonly HashSet<string> triggers = new HashSet<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }

        void Update()
        {
            stateTime += Time.deltaTime;
            string next = triggers.Contains("Teching") ? "Teching" : triggers.Contains("Idle") ? "Idle" : triggers.Contains("Kiss") && state == "Idle" ? "Kiss" : state == "Kiss" && stateTime >= kissLength ? "Idle" : null;
            if (next != null)
            {
                triggers.Remove(next);
                state = next;
                stateTime = 0;
            }
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class GUI
    {
        /// What the last OnGUI drew, for the host part to print.
        public static readonly List<string> drawn = new List<string>();

        public static void Label(Rect position, string text) { drawn.Add(string.Format("label {0} at {1},{2}", text, position.x, position.y)); }

        /// True when this frame's tap falls in the rect (GUI space: origin top left).
        public static bool Button(Rect position, string text)
        {
            drawn.Add(string.Format("button {0} at {1},{2} {3}x{4}", text, position.x, position.y, position.width, position.height));
            return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }
    }
}
