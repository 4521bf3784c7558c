/*
 * Home screen built on UICtrl: it opens the effect screen, hides the guidance UI, and switches
 * between the main and guidance views around the selected place, sending navigation requests
 * through comm.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIHomeCtrl : UICtrl
{
    public GameObject viewBtnList;
    public UILeader uiLeader;
    public GameObject LeadObj;
    private bool isToText;
    public Image textImage;
    // Use this for initialization
    void Start ()
    {
        // Unity runs only this Start, not the private one in UICtrl, so the effect screen is
        // opened here.
        OpenUIEffect();

        uiLeader.gameObject.SetActive(false);
        LeadObj.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
    public void OpenViewBtnList(bool open)
    {
        viewBtnList.SetActive(open);
    }
    public void ToTextUI()
    {
        comm.ToIntro();
    }
    public void OpenUILeader()
    {
        // Guidance opens only with a selection, which showSelectOnly needs.
        if(comm.viewControl.selectInfo != null)
        {
            comm.viewControl.showSelectOnly();
            uiMain.gameObject.SetActive(false);
            uiLeader.gameObject.SetActive(true);
            LeadObj.SetActive(true);
            comm.RequestNavi();
        }
     }
    public void CloseUIleader()
    {
        comm.viewControl.showAll();
        uiMain.gameObject.SetActive(true);
        uiLeader.gameObject.SetActive(false);
        LeadObj.SetActive(false);
        comm.GetRequest("StopNavi");
    }
    public void TestToAR()
    {
        comm.Arrive();
    }


}
