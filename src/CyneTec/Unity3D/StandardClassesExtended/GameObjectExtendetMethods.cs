/*
 * Extension methods that destroy direct children of a GameObject through NGUITools.Destroy.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.StandardClassesExtended
{
    public static class GameObjectExtendetMethods
    {
        public static void RemoveAllChild(this GameObject gameObject)
        {
            // The loop ends only if each destroy removes child 0 from the transform at once,
            // because childCount must drop on every pass.
            while(gameObject.transform.childCount > 0)
            {
                NGUITools.Destroy(gameObject.transform.GetChild(0).gameObject);
            }
        }

        public static void Remove(this GameObject root, GameObject child)
        {
            // Only direct children are searched and only the first match is destroyed; when
            // nothing matches, nothing happens.
            for (int i = 0; i < root.transform.childCount; i++)
            {
                if (root.transform.GetChild(i).gameObject == child)
                {
                    NGUITools.Destroy(root.transform.GetChild(i).gameObject);
                    return;
                }
            }
        }
    }
}
