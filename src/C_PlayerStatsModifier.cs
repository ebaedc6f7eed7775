/*
 * Tracks timed stat modifiers for one owner and caches a combined value per modifier kind.
 * AddStatsModifier appends a modifier, or for replace-stacking kinds swaps out any existing one
 * with the same name; UpdateStatsModList counts durations down and drops expired entries. Both
 * then call OnStatsModifierListChanged, which recomputes the cached value for the affected kind
 * and refreshes statsModCount, the count the loops iterate by. Damage-taken modifiers add
 * together, while a skill-gain value comes from a single entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class StatsModifierContainer {
    /// <summary>
    /// Cached list size, refreshed only in OnStatsModifierListChanged; the loops trust it, so that
    /// call must follow every list change.
    /// </summary>
    private ObscuredInt statsModCount;
    private ObscuredInt _skillGainModValue;
    private ObscuredDouble _damageTakenModValue;

    /// <summary>
    /// Reusable buffer of the kinds that expired in one update, so each kind is recomputed once.
    /// </summary>
    private List<StatsModifierName> _cleanerList = new List<StatsModifierName>();
    private List<StatsModifier> _statsModList = new List<StatsModifier>();

    public StatsModifierContainer() {
        _damageTakenModValue = 0d;
    }

    public ObscuredDouble DamageTakenModValue => _damageTakenModValue;
    public ObscuredInt SkillGainModValue => _skillGainModValue;
    public ObscuredInt ModCount => _statsModList.Count;

    public void AddStatsModifier(StatsModifier sm) {
        if (sm.stackType == StatsModifierStackType.REPLACE) {
            ObscuredBool modIsfound = false;
            StatsModifier smContainer = null;

            // Every entry sharing the name is replaced, not just the first; the cast assumes such
            // an entry is itself a replace-type modifier.
            for (int i = 0; i < statsModCount; i++) {
                smContainer = _statsModList[i];

                if (smContainer.modName == sm.modName) {//if mod is found, update list, dont add
                    if (((StatsModifierST_Replace)smContainer).OnStatsModReplaced != null) {
                        ((StatsModifierST_Replace)smContainer).OnStatsModReplaced();
                    }
                    _statsModList[i] = sm;
                    modIsfound = true;
                }
            }

            //If mod was not found, add statsmod to list
            if (!modIsfound) {
                _statsModList.Add(sm);
            }
        } else {
            _statsModList.Add(sm);
        }
        OnStatsModifierListChanged(sm.modName);
    }
    /// <summary>
    /// Subtracts timeElapsed from every duration and removes entries at or below zero, e.g.
    /// durations 1.0 and 0.3 with 0.5 elapsed leave 0.5 and drop the second. Walking backwards
    /// keeps the remaining indices valid across RemoveAt.
    /// </summary>
    public void UpdateStatsModList(ObscuredFloat timeElapsed) {
        if (statsModCount == 0)
            return;
        StatsModifier smContainer = null;
        _cleanerList.Clear();
        for (int i = statsModCount - 1; i >= 0; i--) {
            smContainer = _statsModList[i];
            smContainer.statsModDuration -= timeElapsed;
            if (smContainer.statsModDuration <= 0) {
                _statsModList.RemoveAt(i);
                if (!_cleanerList.Contains(smContainer.modName)) {
                    _cleanerList.Add(smContainer.modName);
                }
                // Runs after removal, so the list no longer holds this entry when the callback
                // fires.
                if (smContainer.OnStatsModEnd != null) {
                    smContainer.OnStatsModEnd();
                }
                
            }
        }
        // Recomputed after the loop, once per expired kind, so the totals reflect every removal.
        foreach (StatsModifierName smName in _cleanerList) {
            OnStatsModifierListChanged(smName);
        }
        _cleanerList.Clear();
    }
    public void OnStatsModifierListChanged(StatsModifierName modName) {
        switch (modName) {
            case StatsModifierName.DAMAGE_TAKEN:
                // Sums every DAMAGE_TAKEN entry: mods of 0.2 and 0.3 give 0.5, and none gives 0.
                _damageTakenModValue = 0;
                foreach (StatsModifier sm in _statsModList) {
                    if (sm.modName == modName)
                        _damageTakenModValue += ((DamageTakenSM)sm).damageTakenMod;
                }

                break;
            case StatsModifierName.SKILL_GAIN:
                // Assigns rather than sums, so with several matches the last one in the list wins;
                // with none it stays 0.
                _skillGainModValue = 0;
                foreach (StatsModifier sm in _statsModList) {
                    if (sm.modName == modName)
                        _skillGainModValue = ((SkillGainSM)sm).skillGainMod;
                }
                break;
            default:
                break;
        }
        statsModCount = _statsModList.Count;
    }
} 

public abstract class StatsModifier {
    public ObscuredInt id;
    public StatsModifierName modName;
    public StatsModifierStackType stackType;
    public ObscuredFloat statsModDuration;
    public GameObject statsModInstance;
    public Action OnStatsModEnd;

    public StatsModifier(ObscuredFloat statsModDuration, GameObject statsModInstance, Action OnStatsModEnd) {
        // Unity's integer Random.Range excludes the upper bound, so ids fall in 1000 to 9998 and
        // can repeat.
        this.id = UnityEngine.Random.Range(1000, 9999);
        this.statsModDuration = statsModDuration;
        this.statsModInstance = statsModInstance;
        this.OnStatsModEnd = OnStatsModEnd;
    }
}

public abstract class StatsModifierST_Replace : StatsModifier {
    public Action OnStatsModReplaced;
    public StatsModifierST_Replace(ObscuredFloat statsModDuration, GameObject statsModInstance, Action OnStatsModEnd, Action OnStatsModReplaced) : base(statsModDuration, statsModInstance, OnStatsModEnd) {
        this.stackType = StatsModifierStackType.REPLACE;
        this.OnStatsModReplaced = OnStatsModReplaced;
    }
}

public abstract class StatsModifierST_Additive : StatsModifier {
    public Action OnStatsModReplaced; 
    public StatsModifierST_Additive(ObscuredFloat statsModDuration, GameObject statsModInstance, Action OnStatsModEnd) : base(statsModDuration, statsModInstance, OnStatsModEnd) {
        // Additive kinds are always appended by AddStatsModifier, never swapped out.
        this.stackType = StatsModifierStackType.ADDITIVE;
    }
}

public class DamageTakenSM : StatsModifierST_Additive {
    public double damageTakenMod;

    public DamageTakenSM(ObscuredDouble damageTakenMod, ObscuredFloat statsModDuration, GameObject statsModInstance, Action OnStatsModEnd) : base(statsModDuration, statsModInstance, OnStatsModEnd) {
        modName = StatsModifierName.DAMAGE_TAKEN;
        this.damageTakenMod = damageTakenMod;
    }

}

public class SkillGainSM : StatsModifierST_Replace {

    public int skillGainMod;
    public SkillGainSM(ObscuredInt skillGainMod, ObscuredFloat statsModDuration, GameObject statsModInstance, Action OnStatsModEnd, Action OnStatsModReplaced) : base(statsModDuration, statsModInstance, OnStatsModEnd, OnStatsModReplaced) {
        modName = StatsModifierName.SKILL_GAIN;
        this.skillGainMod = skillGainMod;
    }
}
