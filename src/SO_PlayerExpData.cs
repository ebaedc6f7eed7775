using UnityEngine;

/// <summary>
/// Used for the Growth <see cref="HeroSystem"/> in which it will calculate
/// the character level based on growth rate (number of blocks to be destroyed),
/// specific EXP rewards.
/// </summary>
public class SO_PlayerExpData : ScriptableObject
{
    #region Public Fields
    /// <summary>
    /// Entry order is set in the inspector; nothing here sorts or validates it.
    /// </summary>
    public PlayerExpInfo[] expGrowthInfo;
    #endregion
}
