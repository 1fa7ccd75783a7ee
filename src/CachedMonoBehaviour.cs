/*
 * transform_ reads transform once and hands back the cached reference afterwards, reading again
 * only while the cache equals null.
 */
using UnityEngine;

public class CachedMonoBehaviour : MonoBehaviour
{
    private Transform cachedTransform;

    public Transform transform_
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }
            return cachedTransform;
        }
    }
}
