using UnityEngine;
using TalvoRia.Common.Extensions;

namespace TalvoRia.Common.Utils
{
	public static class SKSGeneralUtils
	{
        /// <summary>
        /// Removes the component at once, for use in editor and tooling code.
        /// </summary>
        public static void SafeDestroyComponent(this Component comp)
        {
            // Unity's bool conversion is false both for null and for an already destroyed object,
            // so either returns without effect.
            if (!comp) return;
            // Takes effect immediately rather than at the end of the frame, so code running later
            // in the same frame no longer finds the component.
            UnityEngine.Object.DestroyImmediate(comp);
        }

        /// <summary>
        /// Given one root transform, find the analogous transform in the other root.
        /// </summary>
        /// <param name="t">The child transform you want to find the analogous to find.</param>
        /// <param name="root">The root that contains that child transform.</param>
        /// <param name="otherRoot">The root you want to switch to extract the analogous transform.</param>
        public static Transform FindAnalogousTransform(Transform t, Transform root, Transform otherRoot, bool findingParent = false)
        {
            if (!t)
            {
                return null;
            }

            // With findingParent false, any direct child of root maps to otherRoot itself.
            if (!findingParent && t.parent == root)
            {
                return otherRoot.transform;
            }
            else if (findingParent && t == root)
            {
                return otherRoot.transform;
            }

            string path = t.GetPath(root);
            path = path.Substring(1);
            // On a miss, lists otherRoot's direct children to help compare names; the method still
            // returns null.
            if(!otherRoot.transform.Find(path))
            {
                Debug.LogWarning("Could not find " + path + " on otherRoot!");

                // find the valid children
                foreach(Transform child in otherRoot.transform)
                {
                    Debug.LogWarning("valid children: " + child.name);
                }
            }
            return otherRoot.transform.Find(path);
            
        }
	}
}
