/*
 * Drives the main scene with the same text messages the app and taps send. It then checks card
 * sprites, which panels are active, the app calls in AndroidApp.calls, and the transforms of the
 * arrows, camera and radar. Most tests start from StartWithPlaces, which hides the scan effect,
 * opens the main panel and loads the three sample places. A line can begin with a card's name,
 * such as "1 Tower 120,30", to send that card a Selected or selectview message.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The main scene ARCommentary, driven as the app and the taps drive it.
public class MainSceneTests
{
    /// <summary>
    /// Finds a card by the place name in its ViewPlanControl. First throws when no card has that
    /// name, which fails the test at once.
    /// </summary>
    static GameObject Card(string name) { return View.Comm.viewControl.planeObjList.First(c => c.GetComponent<ViewPlanControl>().info.name == name); }
    static string CardSprite(string name) { return Card(name).GetComponent<Image>().sprite.name; }

    static void StartWithPlaces()
    {
        View.Start();
        // The scan effect is closed and the main panel opened before the places arrive, the same
        // order the app uses.
        View.Run("UICanvas CloseUIEffect", "UICanvas OpenUIMain", View.Places(""));
    }

    [Fact]
    public void ChoosingAPlaceHighlightsItAndASecondTapOpensIt()
    {
        StartWithPlaces();
        // The first Selected on a card only highlights it and shows the tip. A second Selected on
        // the same card asks the app to open that place's info, here id 1.
        View.Run("1 Tower 120,30 Selected");
        Assert.Equal("Sprite/ViewImage_Select", CardSprite("Tower"));
        Assert.Equal("Sprite/ViewImage_Nomal", CardSprite("Park"));
        Assert.True(View.Comm.tip.activeSelf);
        Assert.Empty(AndroidApp.calls);
        View.Run("1 Tower 120,30 Selected");
        Assert.Equal(new[] { "GameUtils.RequestOpenInfo(1)" }, AndroidApp.calls);

        // A tap marked as over the UI leaves the choice alone. A bare tap clears it, puts back the
        // normal sprite and hides the tip.
        View.Run("tap 500 500 ui");
        Assert.True(View.Comm.tip.activeSelf);
        View.Run("tap 500 500");
        Assert.Null(View.Comm.viewControl.selectInfo);
        Assert.Equal("Sprite/ViewImage_Nomal", CardSprite("Tower"));
        Assert.False(View.Comm.tip.activeSelf);
        // A mouse click with no touch, as in the editor, clears it too.
        View.Run("1 Tower selectview", "click 500 500");
        Assert.Null(View.Comm.viewControl.selectInfo);

        // Choosing a place while the view list is open closes the list and brings back UIMain.
        View.Run("UICanvas OpenViewBtnList true", "2 Park selectview");
        Assert.Equal("Sprite/ViewImage_Select", CardSprite("Park"));
        Assert.Null(GameObject.Find("ViewBtnList"));
        Assert.NotNull(GameObject.Find("UIMain"));
        // While the dialog is shown, a tap does not clear the choice.
        View.Run("CommInterface DlgControl TRUE", "tap 500 500");
        Assert.Equal("Park", View.Comm.viewControl.selectInfo.name);
    }

    [Fact]
    public void TextInfoAsksForTheSelectedPlace()
    {
        StartWithPlaces();
        // With no place chosen, ToTextUI sends nothing. Once Far is chosen, it asks with Far's id
        // 3.
        View.Run("UICanvas ToTextUI");
        Assert.Empty(AndroidApp.calls);
        View.Run("3 Far selectview", "UICanvas ToTextUI");
        Assert.Equal(new[] { "GameUtils.RequestTextInfo(3)" }, AndroidApp.calls);
    }

    [Fact]
    public void GuideShowsOnlyTheChosenPlaceUntilClosed()
    {
        StartWithPlaces();
        // Without a chosen place, OpenUILeader does nothing: no guide panel and no app call.
        View.Run("UICanvas OpenUILeader");
        Assert.Null(GameObject.Find("UILeader"));
        Assert.Empty(AndroidApp.calls);

        View.Run("1 Tower selectview", "UICanvas OpenUILeader");
        // During guidance only the chosen card stays active. The request carries the place as
        // JSON, beginning with its id and name.
        Assert.Equal(new[] { "1 Tower 120,30" }, View.Comm.viewControl.planeObjList.Where(c => c.activeSelf).Select(c => c.name));
        Assert.Null(GameObject.Find("UIMain"));
        Assert.NotNull(GameObject.Find("UILeader"));
        Assert.NotNull(GameObject.Find("Arrows"));
        Assert.StartsWith("GameUtils.RequestNaviData({\"id\":\"1\",\"name\":\"Tower\"", AndroidApp.calls.Single());

        // Closing the guide brings back all three cards and UIMain, and ends with a StopNavi
        // request.
        View.Run("UICanvas CloseUIleader");
        Assert.Equal(3, View.Comm.viewControl.planeObjList.Count(c => c.activeSelf));
        Assert.NotNull(GameObject.Find("UIMain"));
        Assert.Null(GameObject.Find("UILeader"));
        Assert.Equal("GameUtils.GetUnityResquest(StopNavi)", AndroidApp.calls.Last());
    }

    [Fact]
    public void NaviDataLaysTheArrowsAlongThePathAndLightsThemInTurn()
    {
        StartWithPlaces();
        View.Run("1 Tower selectview", "UICanvas OpenUILeader",
            "CommInterface UpdateNaviData {\"points\":[{\"deg\":0,\"dist\":7},{\"deg\":90,\"dist\":5}],\"restTime\":\"5分钟\",\"info\":\"前方右转\",\"dist\":\"0.4\",\"naviDist\":\"300\",\"arriveTime\":\"16:00\"}");
        var leader = GameObject.Find("UILeader").GetComponent<UILeader>();
        // The five texts come from the message's restTime, dist, arriveTime, naviDist and info, in
        // that order.
        Assert.Equal(new[] { "5分钟", "0.4", "16:00", "300", "前方右转" }, new[] { leader.Time, leader.Distance, leader.ArrvieTime, leader.PointDistance, leader.PointDirection }.Select(t => t.text));

        var arrows = View.Comm.arrControl;
        var shown = arrows.arrList.Where(a => a.GetComponent<Renderer>().enabled).ToList();
        Assert.Equal(7, shown.Count);
        // Each point is a bearing and a distance in metres from the user. The expected positions
        // fit 100 units a metre, with deg 0 on +x and deg 90 on +z, so the points are (700,0,0)
        // and (0,0,500). Arrows sit every 200 units: at 200, 400 and 600 on the first leg, then
        // 200 further on toward the second point along (−700, 500) normalized, which gives
        // (−162.75, 116.25).
        View.Near(new Vector3(200, 0, 0), shown[0].transform.localPosition);
        View.Near(new Vector3(600, 0, 0), shown[2].transform.localPosition);
        View.Near(new Vector3(600 - 162.75f, 0, 116.25f), shown[3].transform.localPosition);
        // The tail arrow sits one spacing behind the origin. Both it and the base arrow point the
        // same way as the first shown arrow.
        View.Near(new Vector3(-200, 0, 0), arrows.tailArr.transform.localPosition);
        var up = new Vector3(0, 1, 0);
        View.Near(shown[0].transform.rotation * up, arrows.baseArr.transform.rotation * up);
        View.Near(shown[0].transform.rotation * up, arrows.tailArr.transform.rotation * up);

        // An arrow counts as lit when its blue is below 0.5. The loop waits up to 70 frames for
        // the base arrow to light; after that the light moves one arrow further every 3 frames.
        System.Func<GameObject, bool> orange = g => g.GetComponent<Renderer>().material.color.b < 0.5f;
        for (int i = 0; i < 70 && !orange(arrows.baseArr); i++) View.Run("frames 1");
        View.Run("frames 3");
        Assert.True(orange(shown[0]) && !orange(arrows.baseArr));
        View.Run("frames 3");
        Assert.True(orange(shown[1]) && !orange(shown[0]));

        // A first point within two metres places no arrow; the next leg starts at the origin.
        View.Run("CommInterface UpdateNaviData {\"points\":[{\"deg\":0,\"dist\":1},{\"deg\":90,\"dist\":5}]}");
        // The first point, (100,0,0), lies within two metres, so the second leg runs from the
        // origin along (0,500) − (100,0) = (−100, 500). That puts arrows at 200 and 400 units
        // along (−1, 5).
        shown = arrows.arrList.Where(a => a.GetComponent<Renderer>().enabled).ToList();
        Assert.Equal(2, shown.Count);
        View.Near(new Vector2(-1, 5).normalized * 400, new Vector2(shown[1].transform.localPosition.x, shown[1].transform.localPosition.z));
    }

    [Fact]
    public void LoadARWaitsForTheArrivalTipToGoOnce()
    {
        StartWithPlaces();
        var tip = GameObject.Find("UIMain").GetComponent<UIMain>().ArrvieTIP;
        View.Run("2 Park selectview");
        tip.SetActive(true);
        View.Run("UIMain LoadAR");
        Assert.Empty(AndroidApp.calls);
        tip.SetActive(false);
        View.Run("UIMain LoadAR");
        tip.SetActive(true);
        View.Run("UIMain LoadAR");
        // LoadAR sends nothing while the tip is up and has not yet gone away. Across the three
        // LoadAR messages, two RequestAR calls for Park (id 2) are expected.
        Assert.Equal(2, AndroidApp.calls.Count(c => c.StartsWith("GameUtils.RequestAR({\"id\":\"2\"")));
    }

    [Fact]
    public void ArriveLoadsTheARSceneThatIsARKitChose()
    {
        View.Start();
        // After View.Start, TestToAR loads ARGyro. With IsARKit FALSE, Arrive loads ARNormal
        // instead.
        View.Run("UICanvas TestToAR");
        Assert.Equal("ARGyro", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        View.Start();
        View.Run("CommInterface IsARKit FALSE", "CommInterface Arrive");
        Assert.Equal("ARNormal", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CameraPictureFillsTheScreenBehindTheScanEffect()
    {
        View.Start();
        View.Run("frames 1");
        var home = GameObject.Find("UICanvas").GetComponent<UIHomeCtrl>();
        var cam = home.STCamDevice.camTexture;
        Assert.True(cam.isPlaying);
        Assert.Equal("Back Camera", cam.name);
        // The back camera's picture is drawn on effectImagie. Its rect is 1920 by 1080 turned 90°,
        // so it covers a portrait screen; the reference resolution is 540 by 960.
        Assert.Same(cam, home.effectImagie.canvasRenderer.texture);
        var rect = home.effectImagie.rectTransform;
        View.Near(new Vector3(1920, 1080), rect.sizeDelta);
        Assert.Equal(90, rect.localEulerAngles.z, 2);
        View.Near(new Vector3(540, 960), home.STCamDevice.GetComponent<CanvasScaler>().referenceResolution);

        // While the scan effect shows, the image uses scanm with _Thickness 0.02. Closing the
        // effect swaps in uim, which takes the camera texture as its main texture.
        Assert.Same(home.scanm, home.effectImagie.material);
        Assert.Equal(0.02f, home.scanm.GetFloat("_Thickness"));
        Assert.True(home.uiEffect.activeSelf);
        Assert.False(home.uiMain.activeSelf);
        View.Run("UICanvas CloseUIEffect");
        Assert.False(home.uiEffect.activeSelf);
        Assert.Same(home.uim, home.effectImagie.material);
        Assert.Same(cam, home.uim.mainTexture);
        // OpenViewBtnList false hides only the list; UIMain and ViewObj stay active.
        View.Run("UICanvas OpenUIMain", "UICanvas OpenViewBtnList false");
        Assert.True(home.uiMain.activeSelf && home.ViewObj.activeSelf);
        Assert.False(home.viewBtnList.activeSelf);
    }

    [Fact]
    public void GyroTurnsTheCameraAndRollsTheRadar()
    {
        View.Start();
        var attitude = Quaternion.Euler(new Vector3(30, 50, 10));
        View.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "gyro {0} {1} {2} {3}", attitude.x, attitude.y, attitude.z, attitude.w));
        var cam = GameObject.Find("Main Camera").transform;
        // The gyro attitude, Euler(30, 50, 10), should reach the camera as a 90° turn about x
        // times Euler(−30, −50, 10): the x and y angles change sign and z keeps its sign.
        // Comparing both forward and up also checks the roll.
        var expected = Quaternion.Euler(new Vector3(90, 0, 0)) * Quaternion.Euler(new Vector3(-30, -50, 10));
        View.Near(expected * new Vector3(0, 0, 1), cam.forward, 0.001f);
        View.Near(expected * new Vector3(0, 1, 0), cam.rotation * new Vector3(0, 1, 0), 0.001f);
        // The radar map's z angle follows the camera's y angle, so the map turns with the heading.
        Assert.Equal(cam.eulerAngles.y, View.Comm.radarControl.map.transform.eulerAngles.z, 2);
        // Starting the scene also starts location and the compass.
        Assert.True(Input.location.isRunning && Input.compass.enabled);
    }

    [Fact]
    public void PlayerButtonAndTheAppsAnswersSpinTheIcon()
    {
        StartWithPlaces();
        var icon = GameObject.Find("PlayIcon");
        // Play is requested from the app. After the RequestPlay answer and 299 frames, the icon
        // shows Pause and has turned to 270°.
        View.Run("PlayUI PlayPause", "CommInterface RequestPlay", "frames 299");
        Assert.Equal("Sprite/Pause1.0", icon.GetComponent<Image>().sprite.name);
        Assert.Equal(270, icon.transform.localEulerAngles.z, 0);
        // This sends Pause. RequestPause sets the Play sprite and returns the icon to 0°.
        View.Run("PlayUI PlayPause", "CommInterface RequestPause", "frames 10");
        Assert.Equal(new[] { "GameUtils.GetUnityResquest(Play)", "GameUtils.GetUnityResquest(Pause)" }, AndroidApp.calls);
        Assert.Equal("Sprite/Play1.0", icon.GetComponent<Image>().sprite.name);
        Assert.Equal(0, icon.transform.localEulerAngles.z);
    }

    [Fact]
    public void ScreenShotSendsAPictureOfTheScreen()
    {
        StartWithPlaces();
        View.Run("PlayUI ScreenShot");
        // The screenshot goes to the app as a 1080 by 1920 PNG; only its byte count may vary.
        Assert.Matches(@"^GameUtils\.SendCapImage\(\d+ bytes, PNG 1080x1920\)$", AndroidApp.calls.Single());
    }
}
