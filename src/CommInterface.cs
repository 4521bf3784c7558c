/*
 * Bridges the Unity scene and a host Android app in both directions. Outgoing requests call static
 * Java methods only when running on Android, so elsewhere they do nothing. Incoming string
 * messages parse JSON into NaviInfo or LocationList and push it to the arrow, list, radar and map
 * controllers, or drive the character, dialog and scene choice. Start launches a one-time access
 * check; a negative answer makes Update ask the host to close the view every frame. OnGUI draws a
 * column of test buttons sending the same commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

//交互接口类
//由Android部分调用，用于处理Unity外部的事件需求
public class CommInterface : MonoBehaviour
{
    //置于游戏中的组件，用于处理不同的事件（可省略）
    public ArrowControl arrControl;
    public RadarControl radarControl;
    public ViewMapControl viewControl;
    public LocationListControl loclistControl;
    public UIPlayer uiPlayer;

    //所实时获取的数据（从网络、设备里面获取）
    public NaviInfo naviInfo;
    /// <summary>
    /// Offset in degrees added to every route bearing in ArrowControl; set by SetInitDegree, and 0
    /// when its text does not parse.
    /// </summary>
    public float initDegree;
    /// <summary>
    /// Static, so it survives scene loads; Arrive loads ARGyro when true and ARNormal when false.
    /// </summary>
    public static bool ARindex = true;
    /// <summary>
    /// Replaced by SetMapInfo; LocationListControl builds no entries while its data is null.
    /// </summary>
    public LocationList localList = new LocationList();
    public GameObject tip;
    public GameObject Player;
    /// <summary>
    /// Static; Male sets it to 1 and Female to 0.
    /// </summary>
    public static int sex = 1;
    public GameObject dlg;
    //自定义组件
    /* GUI组件 */
    private static AndroidJavaClass AndroidPlugin;
    /// <summary>
    /// Receives every outgoing call through one AndroidJavaClass, created on the first call made on
    /// Android and shared afterwards.
    /// </summary>
    private const string SDK_JAVA_CLASS = "com.example.welratra.worldgo.ARTools.GameUtils";
    /// <summary>
    /// Gates the whole OnGUI test panel; Start forces it off and TestBtnControl can turn it on.
    /// </summary>
    public bool showBtn;
    public bool showInfo;
    //访问验证地址
    public string whitelistUrl = "http://203.0.113.10/whitelist/ARFoxSay.txt";
    /// <summary>
    /// Starts true, so the view runs while the check is pending and keeps running if the request
    /// itself fails.
    /// </summary>
    private bool isValidate = true;
    /// <summary>
    /// Set once in Start with integer division; on a 1080x1920 screen each test button is 96 px
    /// high and 360 px wide.
    /// </summary>
    private float btnHeight;
    private float btnWidth;
    /// <summary>
    /// Shown by the test panel when showInfo is set; written by TestMessage, Male and Female.
    /// </summary>
    private string output = string.Empty;

    /* 访问管理验证 */
    IEnumerator SendGet(string _url)
    {
        WWW getData = new WWW(_url);
        yield return getData;
        // A network error is only logged and leaves isValidate unchanged.
        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            // The body must be exactly OK; any other text marks the view invalid, and Update then
            // quits it.
            if (getData.text.CompareTo("OK") == 0)
            {
                isValidate = true;
            }
            else
            {
                isValidate = false;
            }
        }
    }

    /* 与Unity View交互接口 */
    //退出游戏
    public void QuitUnityViewAndroid()
    {
        // Off Android the request is dropped silently; the same guard and lazy creation repeat in
        // every outgoing method below.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AndroidPlugin == null)
            {
                AndroidPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            AndroidPlugin.CallStatic("QuitUnityView");
        }
    }
    //打开网页
    public void RequestOpenInfoAndroid(string ID)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AndroidPlugin == null)
            {
                AndroidPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            AndroidPlugin.CallStatic("RequestOpenInfo", ID);
        }
    }
    //打开文本信息列表
    public void RequestTextInfoAndroid(string ID)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AndroidPlugin == null)
            {
                AndroidPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            AndroidPlugin.CallStatic("RequestTextInfo", ID);
        }
    }

    //获取Unity传来的数据
    public void GetUnityRequestAndroid(string message)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AndroidPlugin == null)
            {
                AndroidPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            AndroidPlugin.CallStatic("GetUnityResquest", message);
        }
    }

    /* 其他信息接口 */
    //请求更新到达下一地点的信息
    public void RequestNaviDataAndroid(string json)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AndroidPlugin == null)
            {
                AndroidPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            AndroidPlugin.CallStatic("RequestNaviData", json);
        }
    }

    //请求AR信息
    public void RequestARAndroid(string json)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AndroidPlugin == null)
            {
                AndroidPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            AndroidPlugin.CallStatic("RequestAR", json);
        }
    }

    // 截图传于Android显示
    public void SendCapImageAndroid(Byte[] data)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AndroidPlugin == null)
            {
                AndroidPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }
            // The PNG bytes from SaveImage are handed to the Java side as one array.
            AndroidPlugin.CallStatic("SendCapImage", data);
        }
    }

   /* 与UnityView交互函数 */
   //截图处理
    public void SendCap(Byte[] data)
    {
        //传输到Android中
        SendCapImageAndroid(data);
    }

    //打开文本信息列表
    public void TextInfo(string id)
    {
        print("text " + id);
        RequestTextInfoAndroid(id);
    }

    //打开网页
    public void OpenInfo(string id)
    {
        print("open " + id);
        RequestOpenInfoAndroid(id);
    }

    //请求获取新地点
    public void RequestNavi()
    {
        // Serializes the place currently selected in the map view for the host.
        string json = JsonUtility.ToJson(viewControl.selectInfo);
        RequestNaviDataAndroid(json);
    }

    //请求获取AR数据，并跳转到AR场景
    public void RequestARLoad()
    {
        string json = JsonUtility.ToJson(viewControl.selectInfo);
        RequestARAndroid(json);
    }

    //设置Unity获取到信息的接口
    public void GetRequest(string message)
    {
        // Single path for plain command strings sent to the host; most test buttons and the sound
        // controls use it.
        GetUnityRequestAndroid(message);
    }

    /* ------------------------Comm Interface----------------------------- */
    private void Start()
    {
        StartCoroutine(SendGet(whitelistUrl));
        showBtn = false;
        btnHeight = Screen.height / 20;
        btnWidth = Screen.width / 3;
    }

    void Update()
    {
        // Tap-to-deselect runs only in the scene at build index 0. Since && binds tighter than ||,
        // a tap means a mouse press or a touch that has just begun.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        { 
            //触摸屏幕
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // Touch uses the first finger's id; -1 is the id the EventSystem uses for the
                // mouse pointer.
                if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
                {
                    Debug.Log("当前触摸在UI上");
                }
                else
                {
                    Debug.Log("当前没有触摸在UI上");

                    //防止在上下翻动时点掉UI
                    if (!dlg.activeSelf)
                    {
                        if (viewControl != null)
                        {
                            // Clearing the selection also hides tip on the next Update.
                            viewControl.selectInfo = null;
                            viewControl.SelectPlan(null);
                        }
                    }
                }
            }
        }

        //提示信息显示
        if (tip != null)
        {
            // Requires viewControl whenever tip is assigned.
            if (viewControl.selectInfo != null)
            {
                tip.SetActive(true);
            }
            else
            {
                tip.SetActive(false);
            }
        }

        //验证授权
        if(isValidate == false)
        {
            // Repeats every frame while invalid; off Android QuitUnity does nothing, so the scene
            // keeps running.
            QuitUnity();
        }
    }

    void OnGUI()
    {
        // Row y is 100 + rowCnt * (btnHeight + 20); with 96 px buttons the rows sit at 100, 216,
        // 332 and so on.
        int rowCnt = 0;
        if (showBtn)
        {
            if (showInfo)
            {
                GUI.Label(new Rect(50, 50, 300, 50), "Output=" + output);
            }

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "到达目的地"))
            {
                GetRequest("Arrive");
            }
            rowCnt++;

            //请求信息
            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "读取数据"))
            {
                GetRequest("SetMapInfo");
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "设置角度初始角度"))
            {
                GetRequest("SetInitDegree");
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "加载模型（男)"))
            {
                NaviInfo tmp = new NaviInfo();
                tmp.arriveTime = "16:00";
                tmp.dist = "2.5";
                tmp.naviDist ="300";
                tmp.restTime = "1小时33分钟";
                tmp.info = "前方右转";
                tmp.points = new List<NaviPoint>();
                // The point added takes its angle and distance from the selected place, if any.
                if(localList!= null && localList.data != null && localList.data.Count > 0 && viewControl.selectInfo != null)
                {
                    NaviPoint p = new NaviPoint();
                    p.deg = viewControl.selectInfo.deg;
                    p.dist = viewControl.selectInfo.distance;
                    tmp.points.Add(p);
                }
                
                   
                // With no selection, points stays empty, so RefreshPos keeps base and tail hidden.
                // The JSON round trip sends the sample through the same UpdateNaviData path as
                // host data.
                string naviData = JsonUtility.ToJson(tmp);
                print(naviData);
                UpdateNaviData(naviData);
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "加载模型（女)"))
            {
                GetRequest("Female");
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "播放"))
            {
                SoundPlay();
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "暂停"))
            {
                SoundPause();
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "前进"))
            {
                SoundNext();
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "后退"))
            {
                SoundPrev();
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "介绍页面"))
            {
                GetRequest("ToIntro");
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "退出"))
            {
                QuitUnity();
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "开始说话"))
            {
                GetRequest("StartTalk");
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "停止说话"))
            {
                GetRequest("StopTalk");
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "开始动作"))
            {
                GetRequest("StartTeach");
            }
            rowCnt++;

            if (GUI.Button(new Rect(50, 100 + rowCnt * (btnHeight + 20), btnWidth, btnHeight), "停止动作"))
            {
                GetRequest("StopTeach");
            }
            rowCnt++;
        }
    }
     
    /* 接口测试函数 */
    public void TestMessage(string msg)
    {
        // Lets the host echo a message into the test panel's output label.
        output = "From Native:" + msg;
    }

    public void ModelLoaded()
    {
        GetRequest("ModelLoaded");
    }

    public void NeedLoadData()
    {
        GetRequest("NeedLoadData");
    }

    public void SoundPlay()
    {
        GetRequest("Play");
    }

    public void SoundPause()
    {
        GetRequest("Pause");
    }

    public void SoundNext()
    {
        GetRequest("Next");
    }

    public void SoundPrev()
    {
        GetRequest("Prev");
    }
    
    public void CloseAR()
    {
        GetRequest("CloseAR");
    }

    public void ToIntro()
    {
        // Does nothing without a selection; otherwise asks the host for the text list of that
        // place's id.
        if (viewControl.selectInfo != null)
        {
            TextInfo(viewControl.selectInfo.id);
        }
    }

    public void QuitUnity()
    {
        QuitUnityViewAndroid();
       
    }

    public void Male()
    {
        sex = 1;
        output = "加载模型（男)";
    }

    public void Female()
    {
        sex = 0;
        output = "加载模型（女)";
    }

    /* 接口测试函数 */
    //Json 示例： {"points":[{"deg":30.0,"dist":20.0},{"deg":300.5555,"dist":21.7}],"restTime":"1小时33分钟"
    //"info":"前方右转","dist":"2.5","naviDist":"300","arriveTime":"16:00"}}
    public void UpdateNaviData(string naviData)
    {   
        // Replaces the whole route, then redraws the arrows at once.
        naviInfo = JsonUtility.FromJson<NaviInfo>(naviData);
        arrControl.RefreshPos();
    }

    //开始说活
    public void StartTalk()
    {
        Player.GetComponent<ModelCtrl>().TalkFace();
    }

    //结束说话
    public void StopTalk()
    {
        Player.GetComponent<ModelCtrl>().IdleFace();
    }

    //开始做动作
    public void StartTeach()
    {
        Player.GetComponent<ModelCtrl>().Talk();
    }

    //停止做动作
    public void StopTeach()
    {
        Player.GetComponent<ModelCtrl>().Idle();
    }

    //SayHello动画
    public void StartAnim()
    {
        Player.GetComponent<ModelCtrl>().StartAnim();
    }
 
    public void EndAnim()
    {
        Player.GetComponent<ModelCtrl>().EndAnim();
    }

    //重设模型表情动作
    public void ResetModel()
    {
        GetRequest("ResetModel");
    }
    public void Reset()
    {
        //植入端出于明确知道Android已经传入不用数据，主动调用，否则该函数不被调用
        Destroy(Player);
    }

    //设置是否显示测试按钮，可以开启提交用的时候用
    public void TestBtnControl(string isShow)
    {
        // Exact, case-sensitive match: only TRUE shows the panel, and anything else, such as true,
        // hides it.
        if (isShow.Equals("TRUE"))
        {
            showBtn = true;
        }
        else
        {
            showBtn = false;
        }
    }

    //设置是否为ARKit,来决定加载哪个场景
    public void IsARKit(string isARKit)
    {
        // Same exact TRUE rule; Arrive reads the flag later.
        if (isARKit.Equals("TRUE"))
        {
            CommInterface.ARindex= true;
        }
        else
        {
            CommInterface.ARindex = false;
        }
    }

    //设置播放
    public void RequestPlay()
    {
        uiPlayer.SetPlay();
    }

    //设置暂停
    public void RequestPause()
    {
        uiPlayer.SetPause();
    }

    //设置初始角度，球体移动到指定位置
    public void SetInitDegree(string degree)
    {
        // Reset first, and TryParse also yields 0 on failure, so bad text means no offset. Parsing
        // follows the current culture, so a decimal separator that differs from it fails.
        initDegree = 0;
        float.TryParse(degree, out initDegree);

        //更新位置
        loclistControl.RefreshView(this);
        radarControl.RefreshRadar(this);
        viewControl.RefreshView(this);
    }

    //设置当前周围地图信息
    public void SetMapInfo(string json)
    {
        try
        {
            // Any exception, from malformed JSON or from reading Count on a null data list, lands
            // in the catch and leaves an empty list.
            localList = JsonUtility.FromJson<LocationList>(json);
            //进行方向角度排序
            for (int j = 0; j < localList.data.Count; j++)
            {
                // Exchange sort into ascending deg: each j is compared with every i and swapped
                // when smaller. Degrees [30, 10, 20] become [10, 30, 20] at j = 1, then [10, 20,
                // 30] at j = 2. Cost grows with the square of the count.
                for (int i = 0; i < localList.data.Count; i++)
                {
                    if (localList.data[j].deg < localList.data[i].deg)
                    {
                        MyLocationInfo tmp = localList.data[j];
                        localList.data[j] = localList.data[i];
                        localList.data[i] = tmp;
                    }
                }
            }

        }
        catch (Exception e) //进行错误Hook
        {
            // The views below still refresh, so a failed update clears them.
            localList = new LocationList();
            print(e.ToString());
        }
        //更新位置
        loclistControl.RefreshView(this);
        radarControl.RefreshRadar(this);
        viewControl.RefreshView(this);
    }

    //控制弹窗
    public void DlgControl(string isShow)
    {
        // Compares with ==, following the same exact TRUE rule as the other flags.
        if (isShow == "TRUE")
        {
            dlg.SetActive(true);
        }
        else
        {
            dlg.SetActive(false);
        }     
    }

    //到达目的地
    public void Arrive()
    {
        if (CommInterface.ARindex)
        {
            SceneManager.LoadScene("ARGyro");
        }
        else
        {
            SceneManager.LoadScene("ARNormal");
        }
    }

    //拍照
    IEnumerator SaveImage()
    {
        // 在渲染完成之后截图
        yield return new WaitForEndOfFrame();

        // This runs after WaitForEndOfFrame, so ReadPixels copies the finished frame; the full
        // screen goes into an RGB24 texture without mipmaps.
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);  

        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);

        screenShot.ReadPixels(rect, 0, 0);

        screenShot.Apply();

        // The texture is destroyed right after encoding, since only the PNG bytes are kept.
        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);
        SendCap(bytes);

        yield return null;
    }

    //调用相机拍照分享
    public void CaptureCamera()
    {
        StartCoroutine(SaveImage());
    }
}

//地址列表
[Serializable]
public class LocationList
{
    /// <summary>
    /// Shape of the JSON that SetMapInfo parses; only data is read in the code shown.
    /// </summary>
    public int status;
    public string msg;
    public List<MyLocationInfo> data;
}

/// <summary>
/// One place: deg is its bearing, used for sorting; distance is shown with an m suffix in the list
/// and copied into the test route.
/// </summary>
[Serializable]
//地址信息
public class MyLocationInfo
{
    public string id;
    public string name;
    public string longitude;
    public string latitude;
    public float deg;
    public float distance;
    public string imgPath;
    public VoiceInfo voicePath;
}

//导航信息
[Serializable]
public class NaviInfo
{
    /// <summary>
    /// Only points shapes the arrows in the code shown; the other fields are text carried as
    /// strings.
    /// </summary>
    public List<NaviPoint> points;
    public string restTime;
    public string info;
    public string dist;
    public string naviDist;
    public string arriveTime;
}

//引导点信息
[Serializable]
public class NaviPoint
{
    /// <summary>
    /// A route point in polar form: deg plus initDegree is the bearing and dist the radius;
    /// ArrowControl places one arrow per 2 units of leg length.
    /// </summary>
    public float deg;
    public float dist;
}

//语音信息
[Serializable]
public class VoiceInfo
{

    public string path;
    public int sex;
}
