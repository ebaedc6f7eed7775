/*
 * An asset wrapping an array of load path entries for area assets.
 */
using UnityEngine;

public class SO_AreaAssetsLoadPathData : ScriptableObject
{
    public AreaAssetsLoadPath[] loadPathData;
}
