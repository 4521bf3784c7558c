/*
 * Round-trips the ARKit wrapper types through their conversions and byte serialization, and checks
 * that the auto-destruct effect waits for its particles. The assembly attribute stops xUnit from
 * running tests in parallel, since every test class works on the same host, scene and
 * AndroidApp.calls.
 */
using UnityEngine;
using UnityEngine.XR.iOS;
using Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WrapperTests
{
    static Matrix4x4 Matrix()
    {
        return new Matrix4x4(new Vector4(1, 2, 3, 4), new Vector4(5, 6, 7, 8), new Vector4(9, 10, 11, 12), new Vector4(13, 14, 15, 16));
    }

    [Fact]
    public void PlaneAnchorSurvivesBytesAndBack()
    {
        var anchor = new ARPlaneAnchor { identifier = "平面-1", center = new Vector3(1, 2, 3), extent = new Vector3(4, 5, 6), alignment = ARPlaneAnchorAlignment.Vertical, transform = Matrix() };
        byte[] bytes = ((serializableUnityARPlaneAnchor)anchor).SerializeToByteArray();
        ARPlaneAnchor back = bytes.Deserialize<serializableUnityARPlaneAnchor>();

        Assert.Equal("平面-1", back.identifier);
        Assert.Equal(new Vector3(1, 2, 3), back.center);
        Assert.Equal(new Vector3(4, 5, 6), back.extent);
        Assert.Equal(ARPlaneAnchorAlignment.Vertical, back.alignment);
        Assert.Equal(Matrix(), back.transform);
        // Null serializes to null, and null bytes deserialize to null.
        Assert.Null(((object)null).SerializeToByteArray());
        Assert.Null(((byte[])null).Deserialize<serializableUnityARPlaneAnchor>());
    }

    [Fact]
    public void PointCloudKeepsWholePointsOnly()
    {
        Vector3[] points = { new Vector3(1, 2, 3), new Vector3(-4, 5.5f, 6) };
        serializablePointCloud cloud = points;
        // Two points of three 4-byte floats make 24 bytes.
        Assert.Equal(24, cloud.pointCloudData.Length);
        Assert.Equal(points, (Vector3[])cloud);

        // Two trailing bytes are less than a whole 12-byte point, so reading back drops them.
        var longer = new byte[26];
        System.Array.Copy(cloud.pointCloudData, longer, 24);
        Assert.Equal(points, (Vector3[])new serializablePointCloud(longer));

        serializablePointCloud none = (Vector3[])null;
        Assert.Null((Vector3[])none);
    }

    [Fact]
    public void MatrixKeepsItsColumns()
    {
        serializableUnityARMatrix4x4 fromMatrix = Matrix();
        UnityARMatrix4x4 ar = fromMatrix;
        // Matrix4x4's constructor takes columns, so column1 is the second vector, (5, 6, 7, 8).
        Assert.Equal(new Vector4(5, 6, 7, 8), ar.column1);
        Assert.Equal(new Vector4(13, 14, 15, 16), ar.column3);
        serializableUnityARMatrix4x4 fromAR = ar;
        Assert.Equal(Matrix(), (Matrix4x4)fromAR);
    }

    [Fact]
    public void SmokeGoesAwayOnlyAfterItHasFinished()
    {
        Host.Start();
        var smoke = new GameObject("Smoke");
        smoke.AddComponent<CFX_AutoDestructShuriken>();
        var particles = smoke.GetComponent<ParticleSystem>();
        // With a duration of 3, the object must outlive 50 frames and be gone after 90.
        // OnlyDeactivate keeps the other object but deactivates it.
        particles.duration = 3;
        particles.Play();
        var keep = new GameObject("Kept");
        keep.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;

        Host.Run("frames 50");
        Assert.True(smoke != null);
        Host.Run("frames 40");
        Assert.True(smoke == null);
        Assert.True(keep != null);
        Assert.False(keep.activeSelf);
    }
}
