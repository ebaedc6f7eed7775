using UnityEngine;

/// <summary>
/// Bundles the mode here relating to sprite assets in order to avoid heavy quantities of preload
/// of game object references.
/// </summary>
[System.Serializable]
public class SO_EventData : ScriptableObject
{
    /// <summary>
    /// Events and hero sprites are separate arrays; nothing here ties their indices together.
    /// </summary>
    public GameEvent[] gameEvent;
    public Sprite[] eventHeroSprite;
}
