/*
 * Each frame copies five text fields of comm.naviInfo into the guidance labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILeader : MonoBehaviour
{
    public CommInterface comm;
    public Text Time;
    public Text Distance;
    public Text ArrvieTime;
    public Text PointDistance;
    public Text PointDirection;

    // Use this for initialization
    void Start ()
    {
 
	}
	
	// Update is called once per frame
	void Update ()
    {
        // While comm or naviInfo is null nothing is written, so the labels keep their last values.
        if(comm != null && comm.naviInfo!=null)
        {
            Time.text = comm.naviInfo.restTime;
            Distance.text = comm.naviInfo.dist;
            ArrvieTime.text = comm.naviInfo.arriveTime;
            PointDistance.text = comm.naviInfo.naviDist;
            PointDirection.text = comm.naviInfo.info;
        }
	}
}
