using UnityEngine;

/// <summary>
/// Holds references to prefab objects to be spawned on class level.
/// To be used in inspector.
/// </summary>
[System.Serializable]
public class StarShinerPairing
{
    /// <summary>
    /// A plain string key; the compiler cannot check it against any object name.
    /// </summary>
    public string shinedObjectName;
    public GameObject starShinerPrefab;
}


public class SO_StarShinerPrefabData : ScriptableObject
{
    #region Public Fields
    public StarShinerPairing[] data;
    #endregion
}
