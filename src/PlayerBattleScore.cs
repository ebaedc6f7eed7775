/*
 * One player's end-of-battle score: name, cores gained and normalized core health.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class PlayerBattleScore {
    public ObscuredString playerName;
    public ObscuredInt coreGain = 0;
    public ObscuredFloat coreNormalizedHealth;
}
