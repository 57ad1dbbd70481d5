// Stand-in for Unity's Matrix4x4: a 4x4 float matrix, mRC = row R, column C (GUI.matrix holds one).
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f;
                m.m11 = 1f;
                m.m22 = 1f;
                m.m33 = 1f;
                return m;
            }
        }

        // Translation, then rotation, then scale: the matrix maps p to pos + q * (s * p).
        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;

            m00 = (1f - 2f * (yy + zz)) * s.x;
            m01 = 2f * (xy - wz) * s.y;
            m02 = 2f * (xz + wy) * s.z;
            m03 = pos.x;

            m10 = 2f * (xy + wz) * s.x;
            m11 = (1f - 2f * (xx + zz)) * s.y;
            m12 = 2f * (yz - wx) * s.z;
            m13 = pos.y;

            m20 = 2f * (xz - wy) * s.x;
            m21 = 2f * (yz + wx) * s.y;
            m22 = (1f - 2f * (xx + yy)) * s.z;
            m23 = pos.z;

            m30 = 0f;
            m31 = 0f;
            m32 = 0f;
            m33 = 1f;
        }
    }
}
