/*
 * At start-up it enables the gyroscope and compass, starts the location service and records
 * location support in isLoc. Each frame it turns this object to the device attitude, as ARGyro
 * does, and turns the map to match the resulting yaw.
 */
using UnityEngine;
public class CompAndGyroControl : MonoBehaviour {
    public bool isLoc;
    private bool gyinfo;
    private Gyroscope gyro;
    public GameObject map;
    private bool draw;
    // Use this for initialization
    void Start()
    {
        gyinfo = SystemInfo.supportsGyroscope;
        gyro = Input.gyro;
        gyro.enabled = true;

        isLoc = SystemInfo.supportsLocationService;
        Input.location.Start();

        Input.compass.enabled = true;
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
            // This object's yaw becomes the map's Z angle, with X and Y held at zero. The map
            // therefore spins in its own plane as the device turns.
            map.transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.y);
        }
        else
        {
            draw = true;
        }
    }
    void OnGUI()
    {
    }
}
