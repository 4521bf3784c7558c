/*
 * Switches one screen between a scan effect and the main view: both show STCamDevice.camTexture on
 * effectImagie, under scanm or uim. Start opens the effect; CloseUIEffect does not reopen uiMain,
 * so callers pair it with OpenUIMain.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICtrl : MonoBehaviour
{
    public CommInterface comm;
    public STCamDeviceIOS STCamDevice;
    public GameObject uiMain;     //Main//0
    public GameObject uiEffect;
    public Image effectImagie;
    public Material scanm;
    public Material uim;
    public GameObject ViewObj;
    // Use this for initialization
    void Start ()
    {
        OpenUIEffect();
    }
    

	// Update is called once per frame
	void Update ()
    {
		
	}
    /// <summary>
    /// 開啟主UI行為
    /// </summary>
    public void  OpenUIMain()
    {
        uiMain.gameObject.SetActive(true);
        // ViewObj is optional; null is skipped here and in OpenUIEffect.
        if (ViewObj != null)
        {
            ViewObj.SetActive(true);
        }
    }
    public void CloseUIEffect()
    {
        uiEffect.SetActive(false);
        effectImagie.material = uim;
        effectImagie.material.mainTexture = STCamDevice.camTexture;

    }
    /// <summary>
    /// 進入特效界面，行為如初始化
    /// </summary>
    public void OpenUIEffect()
    {
        if (ViewObj != null)
        {
            ViewObj.SetActive(false);
        }
        uiEffect.SetActive(true);
        uiMain.gameObject.SetActive(false);
        effectImagie.material = scanm;
        // Set after assigning scanm, so it applies to the scan material; mainTexture is reassigned
        // each time the material changes.
        effectImagie.material.SetFloat("_Thickness", 0.02f);
        effectImagie.material.mainTexture = STCamDevice.camTexture;
    }
}
