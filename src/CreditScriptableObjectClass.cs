using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;


/// <summary>
/// Holds credit text as an asset.
/// </summary>
public class CreditScriptableObjectClass : ScriptableObject
{
    /// <summary>
    /// The credit text content
    /// </summary>
    public string content;
}
