/*
 * An asset wrapping an array of load path entries for calling units.
 */
using UnityEngine;

public class SO_CallingUnitLoadPathData : ScriptableObject
{
    public CallingUnitLoadPath[] loadPathData;
}
