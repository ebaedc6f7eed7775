/*
 * Disables this object's Animator, leaving its last applied pose in place.
 */
using UnityEngine;

public class S_DisableAnim : MonoBehaviour
{
    public void DisableAnim()
    {
        GetComponent<Animator>().enabled = false;
    }
}
