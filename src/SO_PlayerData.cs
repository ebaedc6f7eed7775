using UnityEngine;

/// <summary>
/// Since the data is to be used primarily for our <see cref="Player" />, we
/// can directly match PlayerDataContainer here and use them as if they are the concrete classes.
/// </summary>
public class SO_PlayerData : ScriptableObject
{
    #region Public Fields
    /// <summary>
    /// In the editor, changes made to this asset in play mode stay in the asset.
    /// </summary>
    public PlayerDataContainer playerDataContainer;
    #endregion
}
