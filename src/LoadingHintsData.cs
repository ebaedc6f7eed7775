/*
 * An asset holding an array of loading hint strings.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadingHintsData : ScriptableObject
{    
    [SerializeField]
    public string[] loadingHints;
}
