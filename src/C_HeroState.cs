/*
 * Defines the EventArgs payloads for battle events: cards and hand size, energy, hero plays,
 * special ammo, tower cores, time left, battery regen, tower flags and the final result.
 * EnergyState keeps an integer clamped between fixed bounds and starts full. PlayHeroInfo can be
 * built from a card or from a four-element array in a fixed order. BattleResult replaces a missing
 * area with the first dimension and repeats the tag lookup used by the board data types.
 */
using System;

[Serializable]
public class BattleCardInfo : EventArgs {
    public HeroId heroId;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt level;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt energyCost;
}

public class BattleHandChangeInfo : EventArgs {
    public int cardAmountChange;
}

[Serializable]
public class EnergyState : EventArgs {
    public readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredInt minValue;
    public readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredInt maxValue;

    [UnityEngine.SerializeField] CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _value = 0;

    public EnergyState(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt minValue, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt maxValue) {
        this.minValue = minValue;
        this.maxValue = maxValue;
        // Goes through the setter, so EnergyFull is true right after construction.
        Value = maxValue;
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Value {
        get => _value;
        set {
            // Clamps to the bounds: with min 0 and max 10, setting 12 stores 10 and setting -3
            // stores 0.
            _value = value;
            if (_value > maxValue)
                _value = maxValue;
            else if (_value < minValue)
                _value = minValue;
        }
    }

    /// <summary>
    /// Because sets clamp, any value at or above the top makes this true.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool EnergyFull => Value == maxValue;
}

public class PlayHeroInfo : EventArgs {
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt platformId;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt energyCost;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt heroLevel;
    public int heroId;

    /// <summary>
    /// Copies cost and level from the card and casts the HeroId enum to int for heroId.
    /// </summary>
    public PlayHeroInfo(HeroCard cardInfo, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt platformId) {
        this.platformId = platformId;
        this.energyCost = cardInfo.energyCost;
        this.heroLevel = cardInfo.level;
        this.heroId = (int)cardInfo.heroId;
    }

    /// <summary>
    /// Reads exactly four entries in the order platform id, energy cost, hero level, hero id;
    /// whatever builds the array must use that order, and a shorter array throws
    /// IndexOutOfRangeException.
    /// </summary>
    public PlayHeroInfo(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] data) {
        this.platformId = data[0];
        this.energyCost = data[1];
        this.heroLevel = data[2];
        this.heroId = data[3];
    }
}

#region Special
[Serializable]
public class SpecialBulletState : EventArgs {
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt count;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt specialMaxAmmo;

    public SpecialBulletState(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt initialCount, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt specialMax) {
        count = initialCount;
        specialMaxAmmo = specialMax;
    }
}
#endregion

#region Core
[Serializable]
public class CoreStateChangeInfo : EventArgs {
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt towerId;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt coreCount;

    public CoreStateChangeInfo(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt towerId, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt coreCount) {
        this.towerId = towerId;
        this.coreCount = coreCount;
    }
}
#endregion

#region GameTime

[Serializable]
public class GameTimeInfo : EventArgs {
    /// <summary>
    /// Starts at zero until the sender fills it in.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat timeLeft = 0;
}

#endregion

#region Battery
[Serializable]
public class RegenInfo : EventArgs {
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt towerId;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble regenAmount;
}

#endregion

#region Battle Result

[Serializable]
public class BattleResult : EventArgs {
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool chestGranted;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt winnerId;
    public AreaId areaId;
    public PlayerBattleScore playerLeft;
    public PlayerBattleScore playerRight;
    public BattleReward reward;
    public BattlePenalty penalty;
    public KeyTag[] tags;

    public BattleResult(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt winnerId, AreaId areaId, PlayerBattleScore playerLeft, PlayerBattleScore playerRight, BattleReward reward, BattlePenalty penalty, KeyTag[] tags) {
        this.winnerId = winnerId;
        this.areaId = areaId;
        // A NONE area becomes DIMENSION_1, so results built here never report NONE.
        if (this.areaId == AreaId.NONE)
            this.areaId = AreaId.DIMENSION_1;
        this.playerLeft = playerLeft;
        this.playerRight = playerRight;
        this.reward = reward;
        this.penalty = penalty;
        this.tags = tags;
        // There is no constructor argument for this, so every result starts without a chest and
        // any grant is set afterwards.
        chestGranted = false;
    }

    /// <summary>
    /// Returns plain bool and string, unlike the Obscured returns of the board types; null or empty
    /// tags give false or null.
    /// </summary>
    public bool ContainsTag(CodeStage.AntiCheat.ObscuredTypes.ObscuredString value) {
        if (this.tags == null)
            return false;
        if (this.tags.Length <= 0)
            return false;
        foreach (var tag in this.tags) {
            if (tag.tagName == value)
                return true;
        }
        return false;
    }

    public string GetTagValue(CodeStage.AntiCheat.ObscuredTypes.ObscuredString value) {
        if (this.tags == null)
            return null;
        if (this.tags.Length <= 0)
            return null;
        foreach (var tag in this.tags) {
            if (tag.tagName == value)
                return tag.tagValue;
        }
        return null;
    }
}
#endregion

#region TowerFlagEvent
[Serializable]
public class TowerFlag : EventArgs {
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt towerId;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool value;

    /// <summary>
    /// Pairs a tower id with a boolean flag for that tower.
    /// </summary>
    public TowerFlag(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt towerId, CodeStage.AntiCheat.ObscuredTypes.ObscuredBool value) {
        this.towerId = towerId;
        this.value = value;
    }
}
#endregion
