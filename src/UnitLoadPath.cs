/*
 * Serializable pair of a hero id and its unit asset's load path.
 */
using System;

[Serializable]
public struct UnitLoadPath
{
    public HeroId unitId;
    public string assetLoadPath;
}
