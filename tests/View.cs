/*
 * Shared helpers for the tests. Start sets the values the host reads and then starts it, and Run
 * passes message lines to the host in order. Near, Called and Places check positions, check app
 * calls and build the sample map message. Server answers picture and whitelist requests on the
 * loopback address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Starts the view through example/'s host part and reads what it shows.
static class View
{
    /// <summary>
    /// This is looked up by name on every use, so it always gives the CommInterface of the scene
    /// started last.
    /// </summary>
    public static CommInterface Comm { get { return GameObject.Find("CommInterface").GetComponent<CommInterface>(); } }

    public static void Start(string whitelist = "http://127.0.0.1:1/whitelist.txt")
    {
        Host.whitelistUrl = whitelist;
        CommInterface.ARindex = true;
        CommInterface.sex = 1;
        SystemInfo.supportsGyroscope = true;
        // These values are set before Host.Start. The attitude (0.7071, 0, 0, 0.7071) is a 90°
        // turn about x.
        Input.gyro.attitude = new Quaternion(0.7071068f, 0, 0, 0.7071068f);
        Host.Start();
    }

    public static void Run(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line);
    }

    public static bool Called(string call) { return AndroidApp.calls.Contains(call); }

    public static void Near(Vector3 expected, Vector3 actual, float within = 0.02f)
    {
        // Compares the distance between the vectors, so all three components together must fall
        // within the bound; the default of 0.02 allows expected values given to two decimals.
        Assert.True((expected - actual).magnitude < within, "expected " + expected + ", got " + actual);
    }

    public static string Places(string pictures)
    {
        // Only Tower has an imgPath, formed from pictures plus tower.png; with an empty argument
        // it is a bare file name.
        return "CommInterface SetMapInfo {\"data\":[{\"id\":\"1\",\"name\":\"Tower\",\"deg\":30,\"distance\":200,\"imgPath\":\"" + pictures + "tower.png\"},"
            + "{\"id\":\"2\",\"name\":\"Park\",\"deg\":10,\"distance\":600},{\"id\":\"3\",\"name\":\"Far\",\"deg\":200,\"distance\":5000}]}";
    }
}

// A web server on this machine that answers each path with the bytes given, 404 otherwise.
sealed class Server : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly string url;

    public Server(Dictionary<string, byte[]> files)
    {
        // Binding port 0 lets the system pick a free loopback port. The probe is then stopped so
        // HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                // AbsolutePath keeps the leading slash, so the keys look like "/ok.txt". Any other
                // path gets a 404 with an empty body.
                if (files.TryGetValue(context.Request.Url.AbsolutePath, out var body)) context.Response.OutputStream.Write(body);
                else context.Response.StatusCode = 404;
                context.Response.Close();
            }
        });
    }

    public void Dispose() { listener.Close(); }
}
