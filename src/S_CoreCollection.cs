/*
 * Holds an array of container transforms, assigned in the inspector, for collected cores.
 */
using UnityEngine;

public class S_CoreCollection : MonoBehaviour
{
    public Transform[] coreCollectionContainer;
}
