/*
 * Defines a fixed color palette and small serializable event-argument payloads for battle events.
 * Damage, the critical flag and deduction counts use the anti-cheat library's obscured types, so
 * their values are held in memory in an encoded form.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class GameColors {
    /// <summary>
    /// These are mutable public static fields, so reassigning one changes what GetColor returns
    /// everywhere.
    /// </summary>
    public static Color BLUE = new Color (0, 0, 1f, 1f);
    public static Color GREEN = new Color (0, 1f, 0, 1f);
    public static Color PURPLE = new Color (0.5f, 0, 0.5f, 1f);
    public static Color RED = new Color (1f, 0, 0, 1f);
    public static Color YELLOW = new Color (1f, 1f, 0, 1f);

    /// <summary>
    /// Any code outside the five handled cases falls through to magenta.
    /// </summary>
    public static Color GetColor (ColorCodeName _col) {
        switch(_col) {
            case ColorCodeName.BLUE :
                return GameColors.BLUE;

            case ColorCodeName.GREEN :
                return GameColors.GREEN;

            case ColorCodeName.PURPLE :
                return GameColors.PURPLE;

            case ColorCodeName.RED :
                return GameColors.RED;

            case ColorCodeName.YELLOW :
                return GameColors.YELLOW;
        }
        return Color.magenta;
    }
}

[System.Serializable]
public class ConsumableSelectionInfo : System.EventArgs {
    public ConsumableType consType;
}

[System.Serializable]
public class DamageInfo : System.EventArgs {
    public S_TowerObject towerObj;
    public ObscuredDouble damage;
    /// <summary>
    /// Stays 9999 when the three-argument constructor is used, so readers can tell no bullet height
    /// was supplied.
    /// </summary>
    public float bulletYPos = 9999f;
    public ObscuredBool isCritical;

    public DamageInfo(ObscuredDouble damage, S_TowerObject towerObject, ObscuredBool isCritical) {
        this.damage = damage;
        this.towerObj = towerObject;
        this.isCritical = isCritical;
    }
    /// <summary>
    /// Same as the three-argument form, but also overrides the 9999 default.
    /// </summary>
    public DamageInfo(ObscuredDouble damage, S_TowerObject towerObject, ObscuredBool isCritical, float bulletYPos) {
        this.damage = damage;
        this.towerObj = towerObject;
        this.isCritical = isCritical;
        this.bulletYPos = bulletYPos;
    }
}

[System.Serializable]
public class UnitStateInfo : System.EventArgs {
    public S_Unit unit;

    public UnitStateInfo (S_Unit unit) {
        this.unit = unit;
    }
}

[System.Serializable]
public class EnergyDeductInfo : System.EventArgs {
    public Vector3 pos;
    public ObscuredInt count;

    public EnergyDeductInfo (ObscuredInt count, Vector3 pos) {
        this.count = count;
        this.pos = pos;
    }
}
