/*
 * Holds one shared constant: the number of hero types.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GlobalValues {
    public const int HERO_TYPE_COUNT = 4;
}
