/*
 * Puts any LineRenderer and TrailRenderer on this object into the "Background" sorting layer at
 * order 1200; each renderer is optional and is skipped when absent.
 */
using UnityEngine;

public class S_TrailRendererSorting : MonoBehaviour
{
    void Start()
    {
        LineRenderer line = GetComponent<LineRenderer>();
        if (line != null)
        {
            line.sortingLayerName = "Background";
            line.sortingOrder = 1200;
        }

        TrailRenderer trail = GetComponent<TrailRenderer>();
        if (trail != null)
        {
            trail.sortingLayerName = "Background";
            trail.sortingOrder = 1200;
        }
    }
}
