/*
 * Shows the first camera device's live feed full screen on a UI Image. Start sizes the canvas and
 * camera to the screen, then flips and rotates the image 90 degrees so its width runs down the
 * portrait screen. It then starts CallCamera, which asks for webcam permission and plays a
 * WebCamTexture into the image. Update resizes the image from the feed's aspect ratio, and
 * OnDestroy stops the feed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class STCamDeviceIOS : MonoBehaviour {
    //摄像头纹理
    public WebCamTexture camTexture;
    //摄像头图片显示iphone 默认（1080*1920）  可以点进去改
    private int webcamW;
    private int webcamH;
    public Image img;
    //适配控件
    private CanvasScaler CanScaler;
    //屏幕分辨于图片高的比例
    private float ratio;
    //ca主摄像头获取完整相机大小
    Camera ca;
	// Use this for initialization
	void Start () {

        //初始化适配控件
        CanScaler = this.GetComponentInChildren<CanvasScaler>();
        // The reference resolution is half the screen: a 1080x1920 screen gives 540x960.
        CanScaler.referenceResolution = new Vector2(Screen.width/2, Screen.height/2);

        ca = GetComponentInChildren<Camera>();
        // Orthographic size is half the view height, so 1080 pixels wide gives 5.4, or 10.8 units
        // tall.
        ca.orthographicSize = Screen.width/100f/2f;
        //图片翻转180度
        img.transform.localScale = new Vector3(-1, -1,-1);
        //图片锚点设置
        img.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        img.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        img.rectTransform.pivot = new Vector2(0.5f, 0.5f);
        //图片整个屏幕化
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.height);
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.width);
        //用图片逆90度以适配屏幕
        img.transform.Rotate(new Vector3(0, 0, 90));
        //开始使用摄像头
        StartCoroutine(CallCamera());

    }

    IEnumerator CallCamera()
    {
        //请求用户权限使用摄像头  需要的话做判断  
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {

            // Any earlier texture is stopped before it is replaced, so two feeds never run at
            // once.
            if (camTexture != null)
            {
                camTexture.Stop();
            }

            //实例化摄像头纹理
            WebCamDevice[] devices = WebCamTexture.devices;
            string deviceName = devices[0].name;
            // The requested width is half the screen height and the height is half the width, at 6
            // fps. A 1080x1920 screen asks for 960x540, and the device may choose the closest mode
            // it supports.
            camTexture = new WebCamTexture(deviceName, webcamH, webcamW,6);
            //在画布上加载纹理
            img.canvasRenderer.SetTexture(camTexture);
            //开始使用摄像头
            camTexture.Play();
           
        }

    }
	
	// Update is called once per frame
	void Update () {

        // These half-screen sizes are what CallCamera reads when it builds the texture.
        webcamW = Screen.width / 2;
        webcamH = Screen.height / 2;


        if (camTexture != null)
        {
            //获取纹理的宽高比例  返回16：9
            ratio = (float)camTexture.width / camTexture.height;
        }
        //图片高度修改为屏幕分辨率高度
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.height);

        //图片宽度修改为 屏幕高度/返回的比例 16：9  得出最接近屏幕全屏的宽度
        if (ratio > 0)
            img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height / ratio);

        //图片垂直位置为0
       img.rectTransform.anchoredPosition = new Vector3(img.rectTransform.anchoredPosition.x, 0);
        

    }
     void OnGUI()
    {
    }

    //销毁时关闭摄像头
    void OnDestroy()
    {
        // Stopping the feed releases the camera when this object goes away.
        if (camTexture != null)
        {
            camTexture.Stop();
        }
    }
}
