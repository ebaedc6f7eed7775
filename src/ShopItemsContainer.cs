/*
 * Sets a container's localized header term and, when one is given, moves an extra info object
 * under extraInfoPos at its local origin. GetSpawnItemPos gives callers the transform to parent
 * shop items to.
 */
using UnityEngine;
using I2.Loc;

public class ShopItemsContainer : MonoBehaviour
{
    [SerializeField] private Transform spawnItemPos;
    [SerializeField] private Localize headerLoc;
    [SerializeField] private Transform extraInfoPos;

    public void Initialize(string locHeadTerm, GameObject extraInfo = null)
    {
        if (extraInfo != null)
        {
            extraInfo.transform.SetParent(extraInfoPos);
            extraInfo.transform.localPosition = Vector3.zero;
        }

        headerLoc.SetTerm(locHeadTerm);
    }

    public Transform GetSpawnItemPos()
    {
        return spawnItemPos;
    }
}
