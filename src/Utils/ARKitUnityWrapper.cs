/*
 * Makes ARKit data storable as bytes: the extension methods run BinaryFormatter over any
 * serializable object, and the serializable classes mirror vectors, matrices, plane anchors and
 * point clouds with implicit conversions both ways. A value is converted to its mirror,
 * serialized, and later deserialized and converted back. Every conversion builds a new object.
 */
using UnityEngine;
using UnityEngine.XR.iOS;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Utils
{
    public static class ObjectSerializationExtension
    {
        public static byte[] SerializeToByteArray(this System.Object obj)
        {
            if (obj == null)
            {
                // Null input gives null rather than an empty array.
                return null;
            }

            else
            {
                BinaryFormatter bf = new BinaryFormatter();
                using (var ms = new MemoryStream())
                {
                    bf.Serialize(ms, obj);
                    // ToArray returns only the written bytes, not the stream's spare capacity.
                    return ms.ToArray();
                }
            }
        }

        // Convert a byte array to an Object

        public static T Deserialize<T>(this byte[] byteArray) where T : class
        {
            // T is limited to classes so null can be returned for null input, matching
            // SerializeToByteArray.
            if (byteArray == null)
            {
                return null;
            }

            else
            {
                using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
                {
                    BinaryFormatter binForm = new BinaryFormatter();
                    memStream.Write(byteArray, 0, byteArray.Length);
                    // The stream must be rewound after writing, or Deserialize would start at its
                    // end.
                    memStream.Seek(0, System.IO.SeekOrigin.Begin);
                    // The cast throws InvalidCastException if the bytes hold another type.
                    return (T)binForm.Deserialize(memStream);
                }
            }
        }

    }

    /// <summary>
    /// Class with plain float fields and the Serializable attribute, which BinaryFormatter
    /// requires.
    /// </summary>
    [System.Serializable]
    public class SerializableVector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public SerializableVector4(float rX, float rY, float rZ, float rW)
        {
            x = rX;
            y = rY;
            z = rZ;
            w = rW;
        }

        public override string ToString()
        {
            return String.Format("[{0}, {1}, {2}, {3}]", x, y, z, w);
        }

        //Automatic conversion from SerializableVector4 to Vector4

        public static implicit operator Vector4(SerializableVector4 rValue)
        {
            // Each conversion copies the components into a new instance, so later edits to one
            // side don't affect the other.
            return new Vector4(rValue.x, rValue.y, rValue.z, rValue.w);
        }

        //Automatic conversion from Vector4 to SerializableVector4

        public static implicit operator SerializableVector4(Vector4 rValue)
        {
            return new SerializableVector4(rValue.x, rValue.y, rValue.z, rValue.w);
        }
    }

    /// <summary>
    /// Stores a matrix by its four columns; each column converts through SerializableVector4's
    /// operators, so conversions from UnityARMatrix4x4 and Matrix4x4 keep the same column order.
    /// </summary>
    [System.Serializable]
    public class serializableUnityARMatrix4x4
    {
        public SerializableVector4 column0;
        public SerializableVector4 column1;
        public SerializableVector4 column2;
        public SerializableVector4 column3;

        public serializableUnityARMatrix4x4(SerializableVector4 v0, SerializableVector4 v1, SerializableVector4 v2, SerializableVector4 v3)
        {
            column0 = v0;
            column1 = v1;
            column2 = v2;
            column3 = v3;
        }

        //Automatic conversion from UnityARMatrix4x4 to serializableUnityARMatrix4x4

        public static implicit operator serializableUnityARMatrix4x4(UnityARMatrix4x4 rValue)
        {
            return new serializableUnityARMatrix4x4(rValue.column0, rValue.column1, rValue.column2, rValue.column3);
        }

        public static implicit operator UnityARMatrix4x4(serializableUnityARMatrix4x4 rValue)
        {
            return new UnityARMatrix4x4(rValue.column0, rValue.column1, rValue.column2, rValue.column3);
        }

        public static implicit operator serializableUnityARMatrix4x4(Matrix4x4 rValue)
        {
            // GetColumn returns a Vector4, converted implicitly to SerializableVector4.
            return new serializableUnityARMatrix4x4(rValue.GetColumn(0), rValue.GetColumn(1), rValue.GetColumn(2), rValue.GetColumn(3));
        }

        public static implicit operator Matrix4x4(serializableUnityARMatrix4x4 rValue)
        {
            return new Matrix4x4(rValue.column0, rValue.column1, rValue.column2, rValue.column3);
        }

    }

    /// <summary>
    /// Anchor mirror: position in worldTransform, center and extent as four components, and the
    /// identifier as bytes.
    /// </summary>
    [System.Serializable]
    public class serializableUnityARPlaneAnchor
    {
        public serializableUnityARMatrix4x4 worldTransform;
        public SerializableVector4 center;
        public SerializableVector4 extent;

        public ARPlaneAnchorAlignment planeAlignment;
        public byte[] identifierStr;

        public serializableUnityARPlaneAnchor(serializableUnityARMatrix4x4 wt, SerializableVector4 ctr, SerializableVector4 ext, ARPlaneAnchorAlignment apaa, byte[] idstr)
        {
            worldTransform = wt;
            center = ctr;
            extent = ext;
            planeAlignment = apaa;
            identifierStr = idstr;
        }

        //Automatic conversion from ARPlaneAnchor to serializableUnityARPlaneAnchor

        public static implicit operator serializableUnityARPlaneAnchor(ARPlaneAnchor rValue)
        {
            serializableUnityARMatrix4x4 sMatrix = rValue.transform;
            // Center and extent get w = 1; the reverse conversion drops w, so the three components
            // round-trip.
            SerializableVector4 center = new SerializableVector4(rValue.center.x, rValue.center.y, rValue.center.z, 1); ;
            SerializableVector4 extent = new SerializableVector4(rValue.extent.x, rValue.extent.y, rValue.extent.z, 1); ;
            // UTF-8 bytes of the identifier; GetString in the reverse operator restores it.
            byte[] localid = System.Text.Encoding.UTF8.GetBytes(rValue.identifier);
            return new serializableUnityARPlaneAnchor(sMatrix, center, extent, rValue.alignment, localid);
        }

        public static implicit operator ARPlaneAnchor(serializableUnityARPlaneAnchor rValue)
        {
            ARPlaneAnchor retValue = new ARPlaneAnchor();

            // A null identifierStr makes GetString throw ArgumentNullException.
            retValue.identifier = System.Text.Encoding.UTF8.GetString(rValue.identifierStr);
            retValue.center = new Vector3(rValue.center.x, rValue.center.y, rValue.center.z);
            retValue.extent = new Vector3(rValue.extent.x, rValue.extent.y, rValue.extent.z);
            retValue.alignment = rValue.planeAlignment;
            // worldTransform is turned into the anchor's transform type through one of the matrix
            // operators above.
            retValue.transform = rValue.worldTransform;

            return retValue;
        }

    }

    /// <summary>
    /// Point cloud packed into one byte array, three floats per point.
    /// </summary>
    [System.Serializable]
    public class serializablePointCloud
    {
        public byte[] pointCloudData;
        public serializablePointCloud(byte[] inputPoints)
        {
            pointCloudData = inputPoints;
        }

        //Automatic conversion from Vector3[] to serializablePointCloud

        public static implicit operator serializablePointCloud(Vector3[] vecPointCloud)
        {
            if (vecPointCloud != null)
            {
                // 12 bytes per point: x, y, z at offsets 0, 4 and 8 of its block. Point 1's y
                // lands at (3 + 1) * 4 = 16; two points take 24 bytes.
                byte[] serializedPointCloud = new byte[vecPointCloud.Length * sizeof(float) * 3];

                for (int i = 0; i < vecPointCloud.Length; i++)
                {
                    int startIndex = i * 3;

                    // BitConverter writes in the machine's byte order, so reading back expects the
                    // same order.
                    Buffer.BlockCopy(BitConverter.GetBytes(vecPointCloud[i].x), 0, serializedPointCloud, (startIndex) * sizeof(float), sizeof(float));
                    Buffer.BlockCopy(BitConverter.GetBytes(vecPointCloud[i].y), 0, serializedPointCloud, (startIndex + 1) * sizeof(float), sizeof(float));
                    Buffer.BlockCopy(BitConverter.GetBytes(vecPointCloud[i].z), 0, serializedPointCloud, (startIndex + 2) * sizeof(float), sizeof(float));
                }

                return new serializablePointCloud(serializedPointCloud);
            }
            else
            {
                // Null input keeps null data, which the reverse operator turns back into a null
                // array.
                return new serializablePointCloud(null);
            }
        }

        public static implicit operator Vector3[](serializablePointCloud spc)
        {
            // spc itself must be non-null; only its data is checked.
            if (spc.pointCloudData != null)
            {
                int numFloats = spc.pointCloudData.Length / sizeof(float);
                // Integer division drops a partial point: 25 bytes give 6 floats and 2 vectors.
                int numVectors = numFloats / 3;
                Vector3[] vecPointCloud = new Vector3[numVectors];

                for (int i = 0; i < numVectors; i++)
                {
                    int startIndex = i * 3;

                    // Reads floats at the same offsets the forward operator wrote.
                    vecPointCloud[i].x = BitConverter.ToSingle(spc.pointCloudData, (startIndex) * sizeof(float));
                    vecPointCloud[i].y = BitConverter.ToSingle(spc.pointCloudData, (startIndex + 1) * sizeof(float));
                    vecPointCloud[i].z = BitConverter.ToSingle(spc.pointCloudData, (startIndex + 2) * sizeof(float));
                }
                return vecPointCloud;
            }
            return null;
        }

    }
}
