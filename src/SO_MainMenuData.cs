using UnityEngine;

/// <summary>
/// Since the data is to be used primarily for our <see cref="MainMenuController" />, we
/// can directly match MainMenuData here and use them as if they are the concrete classes.
/// </summary>
public class SO_MainMenuData : ScriptableObject
{
    #region Public Fields
    /// <summary>
    /// A single container, not an array; one asset holds one menu configuration.
    /// </summary>
    public MainMenuData menuData;
    #endregion
}
