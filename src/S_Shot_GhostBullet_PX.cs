/*
 * MonoBehaviour whose Start and Update are both empty, so it adds no behaviour.
 */
using UnityEngine;

public class S_Shot_GhostBullet_PX : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
