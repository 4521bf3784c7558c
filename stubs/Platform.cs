// Stand-in for the engine's device and platform services (UnityEngine): input, time, coroutine
// waits, the application, the Java bridge, JSON, logging, resources and web requests.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public TouchPhase phase;
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public class Gyroscope
    {
        public Quaternion attitude = Quaternion.identity;
        public bool enabled;
    }

    public class LocationService
    {
        public bool isRunning;
        public void Start() { isRunning = true; }
    }

    public class Compass
    {
        public bool enabled;
    }

    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static bool mouseDown;
        internal static bool overUI;
        public static Vector3 mousePosition;
        public static readonly Gyroscope gyro = new Gyroscope();
        public static readonly LocationService location = new LocationService();
        public static readonly Compass compass = new Compass();

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        /// Host part: a finger put down at a screen point (origin bottom left) for the next frame; a
        /// phone gives both a touch and a mouse-down. overUI: it lands on a UI element.
        public static void Tap(float x, float y, bool onUI)
        {
            Click(x, y, onUI);
            touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) } };
        }

        /// Host part: a mouse click with no touch, as in the editor or on a desktop build.
        public static void Click(float x, float y, bool onUI)
        {
            mousePosition = new Vector3(x, y);
            mouseDown = true;
            overUI = onUI;
        }

        /// Host part: a finger at a screen point that moved by dx, dy since the last frame.
        public static void Drag(float x, float y, float dx, float dy)
        {
            mousePosition = new Vector3(x, y);
            touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy) } };
        }

        internal static void EndFrame()
        {
            mouseDown = overUI = false;
            touches = new Touch[0];
        }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope = true;
        public static bool supportsLocationService = true;
    }

    public static class Time
    {
        /// A fixed frame step, so runs repeat exactly.
        public const float deltaTime = 0.05f;
        public static float time { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class AsyncOperation { }

    public enum RuntimePlatform { LinuxEditor, Android }

    public enum UserAuthorization { WebCam }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
        /// The user allows the camera.
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation(); }
        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
    }

    /// Hands static calls to the Android app's stand-in.
    public class AndroidJavaClass
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public void CallStatic(string methodName, params object[] args) { AndroidApp.CallStatic(className, methodName, args); }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// Host part: an asset of the build; a GameObject becomes a prefab, outside every scene.
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject go)
            {
                foreach (var t in go.GetComponentsInChildren<Transform>(true)) SceneManagement.SceneManager.active.objects.Remove(t.gameObject);
            }
        }

        public static Object Load(string path) { return assets.TryGetValue(path, out var a) ? a : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static void UnloadUnusedAssets() { }
    }

    /// A web request; error, text and texture wait for its answer.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<(string error, byte[] bytes)> answer;
        readonly string url;

        public WWW(string url)
        {
            this.url = url;
            answer = Task.Run(async () =>
            {
                try
                {
                    var r = await client.GetAsync(url);
                    return r.IsSuccessStatusCode ? (null, await r.Content.ReadAsByteArrayAsync()) : ((int)r.StatusCode + " " + r.ReasonPhrase, new byte[0]);
                }
                catch (Exception e)
                {
                    return (e.Message, new byte[0]);
                }
            });
        }

        public string error { get { return answer.Result.error; } }
        public string text { get { return Encoding.UTF8.GetString(answer.Result.bytes); } }

        public Texture2D texture
        {
            get
            {
                var image = ImageResult.FromMemory(answer.Result.bytes, ColorComponents.RedGreenBlueAlpha);
                return new Texture2D(image.Width, image.Height) { name = url };
            }
        }

        /// The answer is held in managed memory: nothing native to release.
        public void Dispose() { }
    }
}
