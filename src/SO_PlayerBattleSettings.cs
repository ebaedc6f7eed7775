/*
 * Wraps one PlayerBattleSettings value in an asset for editor use.
 */
using UnityEngine;

public class SO_PlayerBattleSettings : ScriptableObject
{
    #region Public Fields
    public PlayerBattleSettings playerBattleSettings;
    #endregion
}
