// Stand-in for the engine's UI and event system (UnityEngine.UI, UnityEngine.EventSystems):
// plain data, no layout or drawing.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Material material;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }
    }

    public class CanvasRenderer : Component
    {
        public Texture texture;
        public void SetTexture(Texture texture) { this.texture = texture; }
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        /// Whether this frame's tap is on a UI element, as the host part said with the tap.
        public bool IsPointerOverGameObject(int pointerId) { return Input.overUI; }
    }
}
