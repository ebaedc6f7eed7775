/*
 * Carries one bullet's charge count and a yellow flag, with constructors that set the count alone
 * or both.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BulletInfo {
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt chargeCount;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool isYellow;

    /// <summary>
    /// isYellow keeps its default of false with this overload.
    /// </summary>
    public BulletInfo(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt assignedCount) {
        chargeCount = assignedCount;
    }

    public BulletInfo(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt assignedCount, CodeStage.AntiCheat.ObscuredTypes.ObscuredBool assignedBool) {
        chargeCount = assignedCount;
        isYellow = assignedBool;
    }
}
