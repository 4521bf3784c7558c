/*
 * Checks CommInterface by sending the started view text messages and reading what it records:
 * calls to the app in AndroidApp.calls, drawn GUI items in GUI.drawn, and the lists held by its
 * list, radar and card controls. Each test begins with View.Start. The access-check test and the
 * map test also serve files from a local Server, for the whitelist answer or a place picture.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// CommInterface: the access check and the app's messages to the main scene.
public class CommInterfaceTests
{
    [Fact]
    public void AccessCheckClosesTheViewUnlessTheServerSaysOK()
    {
        // The access check reads the body at the whitelist address. "NO" and "OK\n" both close the
        // view, so only a body of exactly "OK" lets it stay open.
        using (var server = new Server(new Dictionary<string, byte[]> { ["/no.txt"] = Encoding.UTF8.GetBytes("NO"), ["/ok.txt"] = Encoding.UTF8.GetBytes("OK"), ["/okline.txt"] = Encoding.UTF8.GetBytes("OK\n") }))
        {
            View.Start(server.url + "no.txt");
            View.Run("frames 2");
            Assert.True(View.Called("GameUtils.QuitUnityView()"));
            View.Start(server.url + "okline.txt");
            View.Run("frames 2");
            Assert.True(View.Called("GameUtils.QuitUnityView()"));
            View.Start(server.url + "ok.txt");
            View.Run("frames 2");
            Assert.Empty(AndroidApp.calls);
            // A 404 reply counts as no answer rather than a refusal, and no app call follows.
            View.Start(server.url + "missing.txt");
            View.Run("frames 2");
            Assert.Empty(AndroidApp.calls);
        }
        // The default address from View.Start is not one this Server serves, so a failed request
        // also leaves the view open.
        View.Start();
        View.Run("frames 2");
        Assert.Empty(AndroidApp.calls);
    }

    [Fact]
    public void MapInfoFillsTheListTheRadarAndTheCards()
    {
        // The served picture is 4 by 3 pixels, so the sprite width of 4 checked below shows that
        // the Tower entry loaded it from the server.
        using (var server = new Server(new Dictionary<string, byte[]> { ["/tower.png"] = new Texture2D(4, 3).EncodeToPNG() }))
        {
            View.Start();
            View.Run(View.Places(server.url), "frames 2");
        }
        var comm = View.Comm;
        var labels = comm.loclistControl.objList.Select(o => o.GetComponent<LabelControl>()).ToList();
        // The order Park, Tower, Far follows the places' deg values of 10, 30 and 200, not the
        // order they are sent in. The radar dots and cards below keep the same order.
        Assert.Equal(new[] { "Park", "Tower", "Far" }, labels.Select(l => l.txt.text));
        Assert.Equal(new[] { "600m", "200m", "5000m" }, labels.Select(l => l.dist.text));
        Assert.Equal(4, labels[1].img.sprite.texture.width);
        // Park has no imgPath, so its label gets no sprite.
        Assert.Null(labels[0].img.sprite);

        var dots = comm.radarControl.localObjList;
        // Park at deg 10 is expected about 12.6 out, since 12.6·cos10° ≈ 12.41 and 12.6·sin10° ≈
        // 2.19. Far is expected at radius 63 along 200°.
        View.Near(new Vector3(12.41f, 2.19f, 0), dots[0].transform.localPosition);
        View.Near(new Vector3(63 * Mathf.Cos(200 * Mathf.PI / 180), 63 * Mathf.Sin(200 * Mathf.PI / 180), 0), dots[2].transform.localPosition);

        var cards = comm.viewControl.planeObjList;
        Assert.Equal("Tower", cards[1].GetComponent<ViewPlanControl>().txt.text);
        // Card distances scale from the nearest place. Tower at 200m lands 120 out at 30°
        // (120·cos30° ≈ 103.92, 120·sin30° = 60). Park at 600m lands 360 out, and Far at 5000m
        // lands 3000 out (3000·cos200° ≈ −2819.08).
        View.Near(new Vector3(103.92f, 100, 60), cards[1].transform.position);
        View.Near(new Vector3(354.53f, 0, 62.51f), cards[0].transform.position);
        View.Near(new Vector3(-2819.08f, 0, -1026.06f), cards[2].transform.position);

        // A place at distance zero sits at the centre; the others still scale from the nearest above zero.
        View.Run(View.Places("").Replace("\"distance\":600", "\"distance\":0"));
        View.Near(new Vector3(0, 0, 0), cards[0].transform.position);
        View.Near(new Vector3(103.92f, 100, 60), cards[1].transform.position);

        // A cut-off SetMapInfo message empties all three lists. It leaves the radar map with no
        // child, so its own Transform is the only one found.
        View.Run("CommInterface SetMapInfo {\"data\":[{\"id\":");
        Assert.Empty(comm.loclistControl.objList);
        Assert.Empty(comm.radarControl.localObjList);
        Assert.Empty(comm.viewControl.planeObjList);
        Assert.Single(comm.radarControl.map.GetComponentsInChildren<Transform>());
    }

    [Fact]
    public void InitDegreeTurnsTheViews()
    {
        View.Start();
        View.Run(View.Places(""), "CommInterface SetInitDegree 90");
        var comm = View.Comm;
        // An initial degree of 90 turns every point a quarter turn: the radar dot (12.41, 2.19)
        // becomes (−2.19, 12.41), and the card's x and z swap the same way. The list order does
        // not change.
        View.Near(new Vector3(-2.19f, 12.41f, 0), comm.radarControl.localObjList[0].transform.localPosition);
        View.Near(new Vector3(-62.51f, 0, 354.53f), comm.viewControl.planeObjList[0].transform.position);
        Assert.Equal("Park", comm.loclistControl.objList[0].GetComponent<LabelControl>().txt.text);

        // A value that is not a number sets initDegree to 0, and the dot goes back to its unturned
        // place.
        View.Run("CommInterface SetInitDegree ninety");
        Assert.Equal(0, comm.initDegree);
        View.Near(new Vector3(12.41f, 2.19f, 0), comm.radarControl.localObjList[0].transform.localPosition);
    }

    [Fact]
    public void TestButtonsShowOnlyForTRUEAndDoWhatTheySay()
    {
        View.Start();
        // Only the exact text TRUE shows the test buttons, and the TestMessage text appears in the
        // Output label.
        View.Run("CommInterface TestBtnControl TRUE", "CommInterface TestMessage hello");
        Assert.Contains("label Output=From Native:hello at 50,50", GUI.drawn);
        Assert.Contains("button 退出 at 50,1260 360x96", GUI.drawn);
        View.Run("tap 100 1220");
        Assert.Equal(new[] { "GameUtils.GetUnityResquest(Play)" }, AndroidApp.calls);
        // 加载模型（男) with places but none chosen: the tap clears the choice, the route has no point.
        View.Run(View.Places(""), "tap 100 1420");
        Assert.Equal("前方右转", View.Comm.naviInfo.info);
        Assert.Empty(View.Comm.naviInfo.points);
        View.Run("tap 100 620");
        Assert.True(View.Called("GameUtils.QuitUnityView()"));

        // With showInfo off the buttons are still drawn but the label is not; a lowercase true
        // then hides everything.
        View.Comm.showInfo = false;
        View.Run("frames 1");
        Assert.DoesNotContain(GUI.drawn, d => d.StartsWith("label"));
        View.Run("CommInterface TestBtnControl true");
        Assert.Empty(GUI.drawn);
    }

    [Fact]
    public void DialogShowsOnlyForTRUE()
    {
        View.Start();
        View.Run("CommInterface DlgControl TRUE");
        Assert.True(View.Comm.dlg.activeSelf);
        // Any text other than TRUE, such as yes, hides the dialog.
        View.Run("CommInterface DlgControl yes");
        Assert.False(View.Comm.dlg.activeSelf);
    }

    [Fact]
    public void QuitUnityClosesTheView()
    {
        View.Start();
        // QuitUnity is expected to set AndroidApp.viewClosed.
        View.Run("CommInterface QuitUnity");
        Assert.True(AndroidApp.viewClosed);
    }
}
