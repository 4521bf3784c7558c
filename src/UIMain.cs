using UnityEngine;
using UnityEngine.UI;
public class UIMain : UIPlayer
{


    public GameObject ArrvieTIP;
    public GameObject playUI;

    private bool isToAR;
    // Use this for initialization


    void Start ()
    {
        isToAR = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
    /// <summary>
    /// The load is requested while the arrival tip is hidden. Once requested, isToAR stays true, so
    /// later taps request it again regardless of the tip.
    /// </summary>
    public void LoadAR()
    {
        if (isToAR || !ArrvieTIP.active)
        {
            comm.RequestARLoad();
            isToAR = true;
        }
    }
   



}
