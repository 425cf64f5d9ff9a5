/*
 * Keeps this object at world scale 1 under any parent scaling: each LateUpdate divides the local
 * scale by the world scale, skipping axes where that is zero or negative.
 */
using UnityEngine;

public class ScaleUtil : MonoBehaviour
{
    void Start()
    {
        myTransform = transform;
    }

    void LateUpdate()
    {
        Vector3 parentScale = myTransform.lossyScale;//親の拡大率   
        Vector3 localScale = myTransform.localScale;//自分の拡大率

        if (parentScale.x > 0.0f) localScale.x *= 1.0f / parentScale.x;
        if (parentScale.y > 0.0f) localScale.y *= 1.0f / parentScale.y;
        if (parentScale.z > 0.0f) localScale.z *= 1.0f / parentScale.z;
        myTransform.localScale = localScale;
    }

    private Transform myTransform;
}
