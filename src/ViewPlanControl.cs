/*
 * One place marker: RefreshView fills the name and distance labels and starts loading the image
 * from info.imgPath; each frame it turns toward cam; a tap calls back into the owning
 * ViewMapControl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewPlanControl : MonoBehaviour
{
    public MyLocationInfo info;
    public Text txt;
    public Text distTxt;
    public Image img;
    public GameObject cam;
    public ViewMapControl map;
    public string imgURL;
    public Texture2D tex;
    // Use this for initialization
    void Start ()
    {
		
	}
	IEnumerator  loadImage()
    {
        WWW www = new WWW(imgURL);
        yield return www;
        // On error the current sprite stays; the request is disposed in both cases. The sprite's
        // pivot is its bottom-left corner.
        if (string.IsNullOrEmpty(www.error))
        {
            tex = www.texture;
            Sprite sp = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),new Vector2(0,0));
            img.sprite = sp;
        }
        www.Dispose();
    }
	// Update is called once per frame
	void Update ()
    {
		if(cam!=null)
        {
            this.gameObject.transform.LookAt(cam.transform);
            // After LookAt, 180 degrees are added to x and z, overriding the orientation each
            // frame.
            this.gameObject.transform.localEulerAngles = new Vector3(this.gameObject.transform.localEulerAngles.x+180, this.gameObject.transform.localEulerAngles.y, this.gameObject.transform.localEulerAngles.z+180);
        }
    }
    public void SetMap(ViewMapControl map)
    {
        this.map = map;
    }
    public void SetCam(GameObject cam)
    {
        this.cam = cam;
    }
    public void RefreshView(MyLocationInfo info)
    {
        this.info = info;
        txt.text = info.name;
        // Distance shows with an M suffix, so 250 becomes 250M.
        distTxt.text = info.distance+"M";
        imgURL = info.imgPath;
        StartCoroutine(loadImage());
    }
    public void SetSelect(bool isSelect)
    {
        if(isSelect)
        {
            // Loads the sprite from a prefab under Resources on every call; the prefab must carry
            // a SpriteRenderer.
            GetComponent<Image>().sprite = Resources.Load<GameObject>("Sprite/ViewImage_Select").GetComponent<SpriteRenderer>().sprite;
        }
        else
        {
            GetComponent<Image>().sprite = Resources.Load<GameObject>("Sprite/ViewImage_Nomal").GetComponent<SpriteRenderer>().sprite;
        }
    }
    public void Selected()
    {
        map.SelectPlan(info);
    }
}
