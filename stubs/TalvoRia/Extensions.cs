// Stand-in for the missing part of TalvoRia's common code: Transform.GetPath, the path of a
// transform below a root ("/A/B" for root/A/B), as SKSGeneralUtils.FindAnalogousTransform uses it.
using UnityEngine;

namespace TalvoRia.Common.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>"/name" for each transform from below root down to t; the whole path from the
        /// scene root when t is not under root.</summary>
        public static string GetPath(this Transform t, Transform root)
        {
            string path = "";
            for (Transform c = t; c != null && c != root; c = c.parent) path = "/" + c.name + path;
            return path;
        }
    }
}
