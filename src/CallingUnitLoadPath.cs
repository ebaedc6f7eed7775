/*
 * Serializable pairing of a calling unit type with its load path string.
 */
using System;

[Serializable]
public struct CallingUnitLoadPath
{
    public CallingUnitType unitType;
    public string loadPath;
}
