/*
 * An asset wrapping one battle board definition so it can be edited in the inspector.
 */
using UnityEngine;

public class SO_BattleBoardData : ScriptableObject
{
    public BattleBoard boardData;
}
