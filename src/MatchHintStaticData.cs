/*
 * An asset of match hints. Each hint pairs a raw string with a localization term.
 */
using System;
using UnityEngine;

[Serializable]
public class HintData
{
    public string hintString;
    public string hintLocalizeTerm;
}

[Serializable]
public class MatchHintStaticData : ScriptableObject
{    
    [SerializeField]
	public HintData[] hints;
}
