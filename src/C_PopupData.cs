/*
 * Collects the outcome of one tile clear: a count per color, whether anything was cleared, and one
 * screen position per color. Init resets everything for reuse, each Add method bumps one color and
 * marks the result as not clean, and AddTilePosition keeps only the first position per color,
 * which GetTilePosition returns.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileClearInfo {
    public ColorType color;
    public Vector2 pos;

    public TileClearInfo(ColorType color, Vector2 pos) {
        this.color = color;
        this.pos = pos;
    }

}

public class ClearedTiles : EventArgs {
    public ObscuredBool clean;
    public ObscuredInt blue;
    public ObscuredInt red;
    public ObscuredInt yellow;
    public ObscuredInt purple;
    public ObscuredInt green;
    public List<TileClearInfo> clearedPositions = new List<TileClearInfo>();

    public ClearedTiles() { }
    public ObscuredInt TotalTileCount => blue + red + yellow + purple + green;

    public ObscuredBool EmptyCleared {
        get {
            // True when no color reaches three, e.g. 2 blue and 2 red still count as empty.
            if (blue < 3 && red < 3 && yellow < 3 && purple < 3 && green < 3)
                return true;
            else
                return false;
        }
    }

    public void Init() {
        blue = red = yellow = purple = green = 0;
        clearedPositions.Clear();
        this.clean = true;
    }

    public void AddBlue() {
        blue++;
        clean = false;
    }
    public void AddRed() {
        red++;
        clean = false;
    }
    public void AddYellow() {
        yellow++;
        clean = false;
    }
    public void AddPurple() {
        purple++;
        clean = false;
    }
    public void AddGreen() {
        green++;
        clean = false;
    }

    public void AddTilePosition(TileClearInfo clearedTileInfo) {
        // A later position for a color already recorded is ignored, so the first one wins.
        foreach (var existInfo in this.clearedPositions) {
            if (existInfo.color == clearedTileInfo.color)
                return;
        }
        this.clearedPositions.Add(clearedTileInfo);
    }

    public Vector2 GetTilePosition(ColorType color) {
        foreach (var existInfo in this.clearedPositions) {
            if (existInfo.color == color)
                return existInfo.pos;
        }
        // A color with no recorded position gives Vector2.zero, which looks the same as a real
        // position at the origin.
        return Vector2.zero;
    }
}
