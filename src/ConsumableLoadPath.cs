/*
 * Serializable record of a consumable id with its object and card prefab paths.
 */
using System;

[Serializable]
public struct ConsumableLoadPath
{
    public ConsumableType consumableId;
    public string objectPrefabLoadPath;
    public string cardPrefabLoadPath;
}
