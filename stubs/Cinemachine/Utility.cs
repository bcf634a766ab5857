// Stand-in for Cinemachine.Utility (the package is not here): the vector helper the stand-in uses.
using UnityEngine;

namespace Cinemachine.Utility
{
    public static partial class UnityVectorExtensions
    {
        /// <summary>The vector with its component along the plane's normal removed.</summary>
        public static Vector3 ProjectOntoPlane(this Vector3 vector, Vector3 planeNormal) =>
            vector - Vector3.Dot(vector, planeNormal) * planeNormal;
    }
}
