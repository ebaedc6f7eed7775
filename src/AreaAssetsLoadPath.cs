/*
 * Serializable record pairing an area id with three load-path strings.
 */
using System;

[Serializable]
public struct AreaAssetsLoadPath
{
    public AreaId areaId;
    public string backgroundLoadPath;
    public string playerPanelBGLoadPath;
    public string playerPanelEnergyDeckLoadPath;
}
