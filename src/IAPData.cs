/*
 * Serializable entry with a product's name, store ID and product type.
 */
using UnityEngine;
using UnityEngine.Purchasing;

[System.Serializable]
public class IAPData
{
    public string name;
    public string id;
    public ProductType type;
}
