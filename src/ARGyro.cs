/*
 * Gyroscope-driven view that extends ARCtrl. Each frame it turns this object to the device
 * attitude, keeps CenterObj dist units ahead of it, and points the Arr object from CenterObj
 * towards the loaded Player. When the gyroscope is unsupported, OnGUI shows a fixed label instead.
 * The renderer visibility callbacks switch the ArrMesh renderer, and the hiding LoadModel places
 * the new model just ahead and below.
 */
using UnityEngine;
public class ARGyro : ARCtrl
{
    public GameObject Arr;
    public GameObject ArrMesh;
    public GameObject CenterObj;
    private bool gyinfo;
    private Gyroscope gyro;
    private bool draw;
    public float dist = 5;
    // Use this for initialization
    void Start()
    {
        gyinfo = SystemInfo.supportsGyroscope;
        gyro = Input.gyro;
        gyro.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {

        if (gyinfo)
        {
            Vector3 v = gyro.attitude.eulerAngles;
            v = new Vector3(-v.x, -v.y, v.z);
            transform.eulerAngles = v;
            transform.Rotate(Vector3.right * 90, Space.World);
            draw = false;
        }
        else
        {
            draw = true;
        }

        // Default dist 5: at the origin facing +Z, CenterObj lands at (0,0,5).
        CenterObj.transform.localPosition = gameObject.transform.localPosition + gameObject.transform.forward * dist;
        CenterObj.transform.LookAt(gameObject.transform);
        if (Player != null)
        {
            // Normalising makes Arr sit exactly one unit from CenterObj towards Player, stretched
            // to twice its length along its facing axis.
            Vector3 dir = Player.transform.localPosition - CenterObj.transform.localPosition;
            dir.Normalize();
            Arr.transform.localPosition = CenterObj.transform.localPosition + dir;
            Arr.transform.LookAt(Player.transform);
            Arr.transform.localScale = new Vector3(1, 1, 2);
        }
        else
        {
            // With no model loaded, the arrow mesh stays hidden.
            ArrMesh.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    void OnGUI()
    {
        if (draw)
        {
            GUI.Label(new Rect(100, 100, 100, 30), "陀螺仪启动失败");
        }
    }
    /// <summary>
    /// This hides ARCtrl.LoadModel, so only calls made through an ARGyro reference get the
    /// placement below.
    /// </summary>
    public new void LoadModel()
    {
        base.LoadModel();
        // Facing (0,0,1), the offset (0,-0.45,1) normalises to about (0,-0.41,0.91): roughly one
        // unit ahead and slightly below.
        Player.transform.position = new Vector3(gameObject.transform.forward.x, -0.45f, gameObject.transform.forward.z).normalized+ gameObject.transform.position;
        Player.transform.LookAt(gameObject.transform.localPosition);
    }

    /// <summary>
    /// Unity calls these only if this object has a Renderer. The arrow is shown while that renderer
    /// is out of every camera's view.
    /// </summary>
    private void OnBecameInvisible()
    {
        ArrMesh.GetComponent<MeshRenderer>().enabled = true;

    }

    private void OnBecameVisible()
    {
        ArrMesh.GetComponent<MeshRenderer>().enabled = false;
    }

}
