/*
 * Base component with an empty overridable hook that subclasses can use to reposition bullet
 * visuals.
 */
using UnityEngine;

public class S_BulletVisual : MonoBehaviour
{
    public virtual void RepositionBullet()
    {
    }
}
