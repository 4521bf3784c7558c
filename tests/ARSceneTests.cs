/*
 * Drives the two AR scenes through the View harness: each test calls View.Start and then feeds
 * View.Run command strings for messages, frames, taps, drags, gyro attitudes and found planes.
 * Each test then checks the model, the UI and the calls made on the Android bridge. Positions are
 * compared with View.Near, so they hold only within its tolerance. Taps are in screen pixels with
 * the origin at the bottom left of the 1080 by 1920 screen. The gyro tests share
 * GyroSceneWithModel, which returns the model loaded after arrival.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.iOS;
using Xunit;

// The AR scenes ARGyro and ARNormal with the guide model.
public class ARSceneTests
{
    /// <summary>
    /// Gyro attitudes as quaternions (x, y, z, w): Ahead is a 90 degree turn about X, which keeps
    /// the model in view, and Left is a 90 degree turn about Y, which takes it out of view.
    /// </summary>
    const string Ahead = "gyro 0.7071068 0 0 0.7071068", Left = "gyro 0 0.7071068 0 0.7071068";

    /// <summary>
    /// Loads the default model, the boy going by the face textures checked below, and runs one more
    /// frame before returning it.
    /// </summary>
    static GameObject GyroSceneWithModel()
    {
        View.Start();
        View.Run("CommInterface Arrive", "frames 1", "Main Camera LoadModel", "frames 1");
        return View.Comm.Player;
    }

    /// <summary>
    /// Names the animator state by testing each candidate with the Base Layer prefix; First throws
    /// if the state is none of the three, which fails the test.
    /// </summary>
    static string State(GameObject model)
    {
        return new[] { "Idle", "Teching", "Kiss" }.First(s => model.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Base Layer." + s));
    }

    [Fact]
    public void LoadModelPutsTheChosenModelBeforeTheCamera()
    {
        View.Start();
        View.Run("CommInterface Female", "CommInterface Arrive", "frames 1", "Main Camera LoadModel");
        var model = View.Comm.Player;
        Assert.Equal("Girl(Clone)", model.name);
        // The model stands 0.91 ahead of and 0.41 below the origin and faces back toward it, since
        // its forward is the negated unit vector of its position.
        View.Near(new Vector3(0, -0.41f, 0.91f), model.transform.position);
        View.Near(-model.transform.position.normalized, model.transform.forward);
        // Loading ends by reporting ModelLoaded through the Android bridge; choosing Male and
        // loading again gives the Boy prefab.
        Assert.Equal("GameUtils.GetUnityResquest(ModelLoaded)", AndroidApp.calls.Last());
        View.Run("CommInterface Male", "Main Camera LoadModel");
        Assert.Equal("Boy(Clone)", View.Comm.Player.name);
    }

    [Fact]
    public void ArrowPointsAtTheModelWhileItIsOutOfView()
    {
        var model = GyroSceneWithModel();
        var mesh = GameObject.Find("Arrow").GetComponent<MeshRenderer>();
        Assert.False(mesh.enabled);
        View.Run(Left);
        var center = GameObject.Find("CenterObj").transform;
        // Turned left, CenterObj sits 5 units to the left, and Arr is placed one unit from it
        // along the direction to the model, so the arrow points at it.
        View.Near(new Vector3(-5, 0, 0), center.position);
        View.Near(center.position + (model.transform.position - center.position).normalized, GameObject.Find("Arr").transform.position);
        Assert.True(mesh.enabled);
        View.Run(Ahead);
        Assert.False(mesh.enabled);

        // A second run with the gyroscope unsupported must draw the failure label at 100,100.
        View.Start();
        SystemInfo.supportsGyroscope = false;
        View.Run("CommInterface Arrive", "frames 2");
        Assert.Contains("label 陀螺仪启动失败 at 100,100", GUI.drawn);
    }

    [Fact]
    public void FaceTalksTenFramesASecondAndIdlesWithABlink()
    {
        var face = GyroSceneWithModel().GetComponent<ModelCtrl>().Face.GetComponent<Renderer>().material;
        View.Run("CommInterface StartTalk");
        var seen = new List<string>();
        // 26 frames of 0.05 s cover 1.3 s; at ten images a second that is 13 changes, talk/1 to
        // talk/11 and then talk/0 and talk/1 as the loop wraps.
        for (int i = 0; i < 26; i++)
        {
            View.Run("frames 1");
            if (seen.LastOrDefault() != face.mainTexture.name) seen.Add(face.mainTexture.name);
        }
        Assert.Equal(Enumerable.Range(1, 11).Concat(new[] { 0, 1 }).Select(i => "Faceimage/Boy/talk/" + i), seen.Where(n => n.Contains("talk")));

        View.Run("CommInterface StopTalk");
        Assert.Equal("Faceimage/Boy/idle/0", face.mainTexture.name);
        seen.Clear();
        // Over the next 50 frames, 2.5 s, the blink image idle/1 shows for exactly two frames (0.1
        // s), first at index 38 to 44 (about 1.9 to 2.2 s in), and the face ends on idle/0.
        for (int i = 0; i < 50; i++)
        {
            View.Run("frames 1");
            seen.Add(face.mainTexture.name);
        }
        Assert.Equal(2, seen.Count(n => n == "Faceimage/Boy/idle/1"));
        Assert.InRange(seen.IndexOf("Faceimage/Boy/idle/1"), 38, 44);
        Assert.Equal("Faceimage/Boy/idle/0", seen.Last());
    }

    [Fact]
    public void MovesFollowTheTriggersAndATapOnTheIdleModelKisses()
    {
        var model = GyroSceneWithModel();
        View.Run("CommInterface StartTeach");
        Assert.Equal("Teching", State(model));
        // Taps at 540,212 hit the model; while Teching such a tap does not kiss.
        View.Run("tap 540 212");
        Assert.Equal("Teching", State(model));
        View.Run("CommInterface StopTeach");
        Assert.Equal("Idle", State(model));
        View.Run("PlayUI Teching");
        Assert.Equal("Teching", State(model));
        // The tap at 540,1500 lands away from the model, so the state stays Idle; only the later
        // tap on the idle model starts Kiss.
        View.Run("PlayUI Idle", "tap 540 1500");
        Assert.Equal("Idle", State(model));
        View.Run("tap 540 212");
        Assert.Equal("Kiss", State(model));

        // From scale 0.2, StartAnim grows the model linearly to 1, reaching halfway (0.6) after 19
        // frames and full size 30 frames later; EndAnim then moves it to a new spot within 49
        // frames.
        model.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        View.Run("CommInterface StartAnim", "frames 19");
        View.Near(new Vector3(0.6f, 0.6f, 0.6f), model.transform.localScale);
        View.Run("frames 30");
        View.Near(new Vector3(1, 1, 1), model.transform.localScale);
        View.Run("CommInterface EndAnim", "frames 49");
        View.Near(new Vector3(-0.143f, -0.238f, 0.91f), model.transform.position);
    }

    [Fact]
    public void LeavingResetsTheModelAndGoesBackToTheMainScene()
    {
        var model = GyroSceneWithModel();
        View.Run("CommInterface Reset");
        // Reset must clear both the held reference and View.Comm.Player.
        Assert.True(model == null && View.Comm.Player == null);
        AndroidApp.calls.Clear();
        View.Run("Main Camera ToMain");
        // ToMain reports ResetModel before CloseAR and loads ARCommentary; the ARKitUI ToMain in a
        // run with IsARKit FALSE reaches the same scene.
        Assert.Equal(new[] { "GameUtils.GetUnityResquest(ResetModel)", "GameUtils.GetUnityResquest(CloseAR)" }, AndroidApp.calls);
        Assert.Equal("ARCommentary", SceneManager.GetActiveScene().name);
        View.Run("CommInterface IsARKit FALSE", "CommInterface Arrive", "ARKitUI ToMain");
        Assert.Equal("ARCommentary", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PortalOpensOnAFoundPlaneAndTheModelComesOutOfIt()
    {
        View.Start();
        // With IsARKit FALSE the camera carries ARKitLogic; a tap before any plane is found leaves
        // the scanning prompt and no portal.
        View.Run("CommInterface Female", "CommInterface IsARKit FALSE", "CommInterface Arrive", "frames 1", "tap 540 960");
        var logic = GameObject.Find("Main Camera").GetComponent<ARKitLogic>();
        var tip = logic.Tiptext;
        Assert.Equal("扫描屏幕，寻找异次元入口吧~", tip.text);
        Assert.False(logic.effectPlane.activeSelf);
        // A found plane changes the prompt, but the tap flagged as over UI places nothing.
        View.Run("plane 0 -1.5 2.6 2 2", "tap 540 960 ui");
        Assert.Equal("好像找到入口了，点击屏幕打开吧~", tip.text);
        Assert.False(logic.effectPlane.activeSelf);
        // A tap once a plane is found puts the portal on it at (0, -1.495, 2.59), hides the hit
        // marker, its square and the prompt, and shows CreateModUI.
        View.Run("tap 540 1900");
        View.Near(new Vector3(0, -1.495f, 2.59f), logic.effectPlane.transform.position);
        Assert.False(logic.hit.enabled || logic.hit.foundSquare.activeSelf || tip.gameObject.activeSelf);
        Assert.True(logic.CreateModUI.activeSelf);

        // After clearobj a later tap moves the portal, here nearer, at z 1.648.
        View.Run("Main Camera clearobj", "tap 540 600");
        View.Near(new Vector3(0, -1.495f, 1.648f), logic.effectPlane.transform.position);
        // CreateMod parents the model under OBJ, 1.47 up at ten times scale, puts the smoke on the
        // portal and swaps CreateModUI for ARUI.
        View.Run("Main Camera CreateMod");
        var model = View.Comm.Player;
        Assert.Same(logic.OBJ.transform, model.transform.parent);
        View.Near(new Vector3(0, 1.47f, 0), model.transform.localPosition);
        View.Near(new Vector3(10, 10, 10), model.transform.localScale);
        View.Near(logic.effectPlane.transform.position, logic.smokeEffect.transform.position);
        Assert.True(logic.smokeEffect.IsAlive(true) && logic.ARUI.activeSelf && !logic.CreateModUI.activeSelf);
        // OBJ grows by 0.5/30 per frame: one frame gives about 0.0167, and 29 more give 0.5.
        View.Near(new Vector3(1, 1, 1) * (0.5f / 30), logic.OBJ.transform.localScale, 0.001f);
        View.Run("frames 29");
        View.Near(new Vector3(0.5f, 0.5f, 0.5f), logic.OBJ.transform.localScale);
        Assert.Equal(180, logic.OBJ.transform.eulerAngles.y, 1);
        // A 40 pixel horizontal drag turns OBJ from 180 to 160 degrees of yaw, half a degree per
        // pixel.
        View.Run("drag 500 500 40 0");
        Assert.Equal(160, logic.OBJ.transform.eulerAngles.y, 1);

        AndroidApp.calls.Clear();
        // Clearing again destroys the model, hides OBJ, re-enables plane hits and the prompt, and
        // reports only ResetModel.
        View.Run("Main Camera clearobj");
        Assert.True(model == null && !logic.OBJ.activeSelf && logic.hit.enabled && tip.gameObject.activeSelf);
        Assert.Equal(new[] { "GameUtils.GetUnityResquest(ResetModel)" }, AndroidApp.calls);
        View.Run("Main Camera ToMain");
        Assert.Equal("GameUtils.GetUnityResquest(CloseAR)", AndroidApp.calls.Last());
        Assert.Equal("ARCommentary", SceneManager.GetActiveScene().name);
    }
}
