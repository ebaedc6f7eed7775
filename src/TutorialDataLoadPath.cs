/*
 * Serializable pair of a tutorial index and the path its data loads from.
 */
using System;

[Serializable]
public struct TutorialDataLoadPath
{
    public int tutorialIndex;
    public string loadPath;
}
