using System.Runtime.InteropServices;
using UnityEngine.XR.iOS;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace UnityEngine.XR.iOS
{
    public static class SubMessageIds
    {
        public static System.Guid editorInitARKit { get { return new System.Guid("2e5d7c45-daef-474d-bf55-1f02f0a10b69"); } }
    }

	public class EditorHitTest : MonoBehaviour
    {
        public Transform m_HitTransform;

        public LayerMask collisionLayerMask;
        public float maxRayDistance = 30.0f;

    }
}
