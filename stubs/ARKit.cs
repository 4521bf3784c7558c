// Stand-in for the ARKit plugin and its device (UnityEngine.XR.iOS): plane anchors that the host
// part reports, the plane objects made for them, and the focus square that looks for them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.XR.iOS
{
    public enum ARPlaneAnchorAlignment { Horizontal, Vertical }

    public struct UnityARMatrix4x4
    {
        public Vector4 column0, column1, column2, column3;
        public UnityARMatrix4x4(Vector4 c0, Vector4 c1, Vector4 c2, Vector4 c3) { column0 = c0; column1 = c1; column2 = c2; column3 = c3; }
    }

    public struct ARPlaneAnchor
    {
        public string identifier;
        public Vector3 center;
        public Vector3 extent;
        public ARPlaneAnchorAlignment alignment;
        public Matrix4x4 transform;
    }

    /// The device: the planes it has found so far.
    public static class ARKitDevice
    {
        public static readonly List<ARPlaneAnchor> planes = new List<ARPlaneAnchor>();

        public static void FoundPlane(Vector3 center, Vector3 extent)
        {
            planes.Add(new ARPlaneAnchor { identifier = "plane" + planes.Count, center = center, extent = extent, transform = new Matrix4x4(new Vector4(1, 0, 0, 0), new Vector4(0, 1, 0, 0), new Vector4(0, 0, 1, 0), new Vector4(center.x, center.y, center.z, 1)) });
        }
    }

    public static class UnityARUtility
    {
        internal static GameObject planePrefab;
        public static void InitializePlanePrefab(GameObject prefab) { planePrefab = prefab; }
    }

    public class ARPlaneAnchorGameObject
    {
        public GameObject gameObject;
    }

    /// One plane object a plane the device found, made from the plane prefab and laid on the plane.
    public class UnityARAnchorManager
    {
        readonly List<ARPlaneAnchorGameObject> anchors = new List<ARPlaneAnchorGameObject>();

        public List<ARPlaneAnchorGameObject> GetCurrentPlaneAnchors()
        {
            foreach (var plane in ARKitDevice.planes.Skip(anchors.Count))
            {
                var go = Object.Instantiate(UnityARUtility.planePrefab);
                go.transform.position = plane.center;
                go.transform.localScale = new Vector3(plane.extent.x, 1, plane.extent.z);
                anchors.Add(new ARPlaneAnchorGameObject { gameObject = go });
            }
            return anchors;
        }
    }

    /// Each frame while enabled, looks from the screen centre for a found plane and puts
    /// foundSquare on it.
    public class FocusSquare : MonoBehaviour
    {
        public enum FocusState { Initializing, Finding, Found }
        public GameObject findingSquare;
        public GameObject foundSquare;
        public GameObject foundtext;
        public FocusState SquareState = FocusState.Initializing;

        void Update()
        {
            RaycastHit hit;
            var cam = Camera.main;
            if (cam != null && UnityARUtility.planePrefab != null && Physics.Raycast(cam.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f)), out hit, 10000, 1 << UnityARUtility.planePrefab.layer))
            {
                SquareState = FocusState.Found;
                foundSquare.transform.position = hit.point;
            }
            else
            {
                SquareState = FocusState.Finding;
            }
        }
    }
}
