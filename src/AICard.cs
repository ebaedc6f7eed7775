/*
 * Serializable card record pairing a HeroCard with an in-hand flag.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class AICard {
    public ObscuredBool inHand;
    public HeroCard heroCard;
}
