/*
 * Asset that holds the product list; its getter returns the stored array itself.
 */
using UnityEngine;
using UnityEngine.Purchasing;

[CreateAssetMenu(menuName = "IAPInfo")]
public class IAPInfo : ScriptableObject
{
    [SerializeField] private IAPData[] iapDatas;
    public IAPData[] IAPDatas => iapDatas;
}
