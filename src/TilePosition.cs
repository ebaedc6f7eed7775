/*
 * Serializable board cell with its tile colour and generic tile kind.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public struct TilePosition
{
    public ObscuredInt x;
    public ObscuredInt y;
    public ColorType color;
    public GenericTileType type;
}
