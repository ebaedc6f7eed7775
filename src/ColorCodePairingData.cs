/*
 * An asset that maps hero types to a colour and two sprites. It is kept as an array of
 * serializable structs that can be edited in the inspector.
 */
using UnityEngine;

public class ColorCodePairingData : ScriptableObject
{
    [System.Serializable]
    public struct HeroTypePairColorCode
    {
        public HeroType unitType;
        public Color    color;
        public Sprite   platformGlowSprite;
        public Sprite   overtimeDoubleSpecialAmmo;
    }

    public HeroTypePairColorCode[] heroTypePairingData;
}
