/*
 * One entry in the place list. RefreshView fills the name and distance text and downloads the
 * place image into the sprite. selectview passes the stored place to the map view and switches the
 * home UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//单条标签，包含图片，距离，描述，点击事件
public class LabelControl : MonoBehaviour {

    public MyLocationInfo info;
    public Text txt;
    public Text dist;
    public Image img;
    public CommInterface comm;
    public string imgURL;
    UIHomeCtrl uiHome;
    public Texture2D tex;
    IEnumerator loadImage()
    {
        WWW www = new WWW(imgURL);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            tex = www.texture;
            // Covers the whole texture with its pivot at bottom-left; on a download error the
            // previous sprite stays.
            Sprite tempSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            img.sprite = tempSprite;
        }
        www.Dispose();
    }

    // Use this for initialization
    void Start () {
         // Start runs after the list has already called RefreshView, but before any tap can reach
         // selectview.
         uiHome = GameObject.Find("UICanvas").GetComponent<UIHomeCtrl>();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    //刷新视图
    public void RefreshView(MyLocationInfo info)
    {
        this.info = info;
        txt.text = info.name;
        imgURL = info.imgPath;
        dist.text = info.distance + "m";

        StartCoroutine(loadImage());
    }

    //选中并移动
    public void selectview()
    {
        comm.viewControl.SelectPlan(info);
        uiHome.OpenViewBtnList(false);
        uiHome.OpenUIMain();
    }
}
