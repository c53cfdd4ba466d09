// Stand-in for Unity's math, transform and mesh types (UnityEngine), not the engine. Matrices follow Unity's
// convention, M * v on column vectors, and hand the arithmetic to System.Numerics. Mesh keeps its data as copies,
// as Unity does, so a mesh shares no array with what it was given or gives out.
using System;
using System.Collections.Generic;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override string ToString()
        {
            return string.Format("({0:0.00}, {1:0.00})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(); } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    public struct Vector4
    {
        public float x, y, z, w;
    }

    public struct Color32
    {
        public byte r, g, b, a;
    }

    public struct Quaternion
    {
        internal Numerics.Quaternion value;

        public static Quaternion identity { get { return new Quaternion { value = Numerics.Quaternion.Identity }; } }

        // Degrees, turned about z, then x, then y, as Unity does.
        public static Quaternion Euler(float x, float y, float z)
        {
            const float radians = MathF.PI / 180f;
            return new Quaternion { value = Numerics.Quaternion.CreateFromYawPitchRoll(y * radians, x * radians, z * radians) };
        }
    }

    public struct Matrix4x4
    {
        // The transpose of Unity's matrix: System.Numerics multiplies row vectors (v * M).
        Numerics.Matrix4x4 transposed;

        public Matrix4x4 inverse
        {
            get
            {
                Numerics.Matrix4x4 result;
                Numerics.Matrix4x4.Invert(transposed, out result);
                return new Matrix4x4 { transposed = result };
            }
        }

        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            return new Matrix4x4
            {
                transposed = Numerics.Matrix4x4.CreateScale(scale.x, scale.y, scale.z)
                    * Numerics.Matrix4x4.CreateFromQuaternion(rotation.value)
                    * Numerics.Matrix4x4.CreateTranslation(position.x, position.y, position.z)
            };
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            return new Matrix4x4 { transposed = b.transposed * a.transposed };
        }

        public Vector3 MultiplyPoint(Vector3 v)
        {
            var result = Numerics.Vector3.Transform(new Numerics.Vector3(v.x, v.y, v.z), transposed);
            return new Vector3(result.X, result.Y, result.Z);
        }
    }

    // No hierarchy: position, rotation and scale are the world's.
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, localScale); } }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public enum SkinQuality
    {
        Auto = 0,
        Bone1 = 1,
        Bone2 = 2,
        Bone4 = 4
    }

    public enum BlendWeights
    {
        OneBone = 1,
        TwoBones = 2,
        FourBones = 4
    }

    public static class QualitySettings
    {
        public static BlendWeights blendWeights = BlendWeights.FourBones;
    }

    public enum MeshTopology
    {
        Triangles = 0,
        Lines = 3
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;
    }

    public class Mesh : Object
    {
        Vector3[] mVertices, mNormals;
        Vector2[] mUv, mUv2;
        Color32[] mColors32;
        Vector4[] mTangents;
        BoneWeight[] mBoneWeights;
        Matrix4x4[] mBindposes;
        readonly List<int[]> indices = new List<int[]> { new int[0] };
        readonly List<MeshTopology> topologies = new List<MeshTopology> { MeshTopology.Triangles };

        public Bounds bounds;

        public Vector3[] vertices { get { return Copy(mVertices); } set { mVertices = Copy(value); } }

        public Vector3[] normals { get { return Copy(mNormals); } set { mNormals = Copy(value); } }

        public Vector2[] uv { get { return Copy(mUv); } set { mUv = Copy(value); } }

        public Vector2[] uv2 { get { return Copy(mUv2); } set { mUv2 = Copy(value); } }

        public Color32[] colors32 { get { return Copy(mColors32); } set { mColors32 = Copy(value); } }

        public Vector4[] tangents { get { return Copy(mTangents); } set { mTangents = Copy(value); } }

        public BoneWeight[] boneWeights { get { return Copy(mBoneWeights); } set { mBoneWeights = Copy(value); } }

        public Matrix4x4[] bindposes { get { return Copy(mBindposes); } set { mBindposes = Copy(value); } }

        public int subMeshCount
        {
            get { return indices.Count; }
            set
            {
                while (indices.Count < value)
                {
                    indices.Add(new int[0]);
                    topologies.Add(MeshTopology.Triangles);
                }
                indices.RemoveRange(value, indices.Count - value);
                topologies.RemoveRange(value, topologies.Count - value);
            }
        }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            this.indices[submesh] = Copy(indices);
            topologies[submesh] = topology;
        }

        public int[] GetIndices(int submesh)
        {
            return Copy(indices[submesh]);
        }

        public MeshTopology GetTopology(int submesh)
        {
            return topologies[submesh];
        }

        // The box around the vertices.
        public void RecalculateBounds()
        {
            var vertices = this.vertices;
            var min = vertices.Length == 0 ? Numerics.Vector3.Zero : new Numerics.Vector3(float.MaxValue);
            var max = -min;
            foreach (var v in vertices)
            {
                min = Numerics.Vector3.Min(min, new Numerics.Vector3(v.x, v.y, v.z));
                max = Numerics.Vector3.Max(max, new Numerics.Vector3(v.x, v.y, v.z));
            }
            var center = (min + max) / 2f;
            var size = max - min;
            bounds = new Bounds { center = new Vector3(center.X, center.Y, center.Z), size = new Vector3(size.X, size.Y, size.Z) };
        }

        // Unity reorders the data for the graphics card here; the content stays the same, so there is nothing to do.
        public void Optimize()
        {
        }

        internal static T[] Copy<T>(T[] array)
        {
            return array == null ? new T[0] : (T[])array.Clone();
        }
    }
}
