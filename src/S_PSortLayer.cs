/*
 * Moves this object's particle renderer onto the "Particles" sorting layer at start.
 */
using UnityEngine;

public class S_PSortLayer : MonoBehaviour
{
    void Start()
    {
        GetComponent<ParticleSystem>().gameObject.GetComponent<Renderer>().sortingLayerName = "Particles";
    }
}
