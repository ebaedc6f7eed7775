/*
 * Defines serializable data around a battle: an optional custom tile layout, key/value tags,
 * feature switches, rewards and penalties, and the board that gathers areas, seed, time and player
 * assets. PrevBattleRecord, BattleBoard and MainMenuData each run the same linear tag lookup over
 * a KeyTag array, treating a null or empty array as no match. PreBattleRoutine pairs a game
 * controller with an enumerator routine.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

[Serializable]
public struct CustomGridData {
	public TilePosition[] customTilePlacements;

    /// <summary>
    /// Null and zero-length placement arrays both count as no custom data; check this before
    /// GetCustomTileData, which iterates the array without a null check.
    /// </summary>
    public ObscuredBool CustomDataExist() {
		if(customTilePlacements == null)
            return false;
		else
            return customTilePlacements.Length > 0;
	}

	/// <summary>
	/// Returns the first placement whose x and y both match. When none matches it returns a
	/// TilePosition with x set to -1 as a not-found marker, e.g. asking for (2,3) on a layout
	/// holding only (0,0) yields x = -1. A null array throws here.
	/// </summary>
	public TilePosition GetCustomTileData(ObscuredInt x, ObscuredInt y) {
		foreach(var tile in customTilePlacements) {
			if(tile.x == x && tile.y == y) {
				return tile;
			}
		}
		return new TilePosition() { x = -1 };
	}
}

#region Tag and System
[Serializable]
public class KeyTag {
    public ObscuredString tagName;
    public ObscuredString tagValue;
}
[Serializable]
public class SystemSetting {
    public ObscuredString systemTag; //name of the feature
    public ObscuredBool systemActive; //active true or false
}
#endregion

#region Battle Data
[Serializable]
public class BattleReward {
    public ObscuredInt coinGain;
    public ObscuredInt trophyGain;
    public ChestRarity chestRarity;
}
[Serializable]
public class BattlePenalty {
    public ObscuredInt trophyLoss;
}

[Serializable]
public class PrevBattleRecord {
    public KeyTag[] tags;

    /// <summary>
    /// Scans the tags in order and stops at the first name match; null or empty tags give false.
    /// </summary>
    public ObscuredBool ContainsTag(ObscuredString value) {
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

    /// <summary>
    /// Returns the value of the first tag whose name matches, or null when tags are null, empty or
    /// lack the name; later duplicates are never reached.
    /// </summary>
    public ObscuredString GetTagValue(ObscuredString value) {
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

#region BattleBoard
[Serializable]
public class BattleBoard {
    public KeyTag[] tags;
    public SystemSetting[] systemSettings;
    public AreaId areaId;
    public ObscuredInt randomSeed;
    public ObscuredFloat gameTime;
    public PlayerAssets[] players;
    public CustomGridData customGridData;
    public BattleReward reward;
    public BattlePenalty penalty;

    /// <summary>
    /// Same first-match scan as PrevBattleRecord.ContainsTag.
    /// </summary>
    public ObscuredBool ContainsTag(ObscuredString value) {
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

    /// <summary>
    /// Same lookup as PrevBattleRecord.GetTagValue, null when nothing matches.
    /// </summary>
    public ObscuredString GetTagValue(ObscuredString value) {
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

    /// <summary>
    /// Returns the first setting whose systemTag equals systemName, or null when the array is null
    /// or has no match, so callers must null-check before reading systemActive.
    /// </summary>
    public SystemSetting GetSystemSetting(ObscuredString systemName) {
        if (systemSettings != null) {
            foreach (var system in systemSettings) {
                if (system.systemTag == systemName) {
                    return system;
                }
            }
            return null;
        }
        return null;
    }

}

#endregion

#region MainMenu

[Serializable]
public class MainMenuData {
    public KeyTag[] tags;

    public ObscuredBool ContainsTag(ObscuredString value) {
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

    public ObscuredString GetTagValue(ObscuredString value) {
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

public class PreBattleRoutine {
    public C_GameController controller;
    public System.Collections.IEnumerator routine;
}
#endregion
