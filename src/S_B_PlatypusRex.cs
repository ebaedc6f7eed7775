/*
 * Mirrors this bullet visual on X and shifts it by an offset scaled by the new scale, so a scale
 * of 1 becomes -1 and moves +12.
 */
using UnityEngine;

public class S_B_PlatypusRex : S_BulletVisual
{
    Vector3 _flipRotation = new Vector3(-1f, 1, 1);
    Vector3 _newPos = new Vector3(-12f, 0, 0f);
    public override void RepositionBullet()
    {
        transform.localScale = Vector3.Scale(transform.localScale, _flipRotation);
        _newPos = Vector3.Scale(_newPos, transform.localScale);
        transform.localPosition += _newPos;
    }
}
