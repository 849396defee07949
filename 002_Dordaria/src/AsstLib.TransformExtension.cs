/*
 * Searches a transform's descendants for a name, checking its direct children first and then each
 * child's subtree depth-first, returning null when nothing matches.
 */
using UnityEngine;

public static class TransformExtension
{
    public static Transform FindChildByRecursive(this Transform aParent,string aName)
    {
        var result = aParent.Find(aName);
        if (result != null)
            return result;
        foreach (Transform child in aParent)
        {
            result = child.FindChildByRecursive(aName);
            if (result != null)
                return result;
        }
        return null;
    }
}
