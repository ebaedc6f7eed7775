/*
 * Serializable battle energy limits plus the initial and refill draw wait times, held in
 * ObscuredInt and ObscuredFloat fields.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class PlayerBattleSettings
{
    public ObscuredInt minEnergy;
    public ObscuredInt maxEnergy;
    public ObscuredInt initialEnergy;
    public ObscuredFloat initialDrawWaitTime;
    public ObscuredFloat refillDrawWaitTime;
}
