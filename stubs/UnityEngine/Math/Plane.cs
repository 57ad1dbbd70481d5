// Stand-in for Unity's Plane: a unit normal and the signed distance from the origin.
using System;

namespace UnityEngine
{
    public struct Plane
    {
        private Vector3 mNormal;
        private float mDistance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            mNormal = inNormal.Unit();
            mDistance = -Vector3.Dot(mNormal, inPoint);
        }

        // enter is the distance along the ray to the plane. False, as Unity, when the ray is
        // parallel (enter 0) or the plane is behind the ray's origin (enter negative).
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, mNormal);
            float toPlane = -Vector3.Dot(ray.origin, mNormal) - mDistance;
            if (MathF.Abs(along) < 1e-6f)
            {
                enter = 0f;
                return false;
            }
            enter = toPlane / along;
            return enter > 0f;
        }
    }
}
