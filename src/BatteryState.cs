/*
 * Holds a double clamped between fixed bounds together with its position inside those bounds as a
 * 0 to 1 fraction, and can travel as event data because it derives from EventArgs.
 */
using System;

[Serializable]
public class BatteryState : EventArgs {

    public readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble minValue;
    public readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble maxValue;

    [UnityEngine.SerializeField] CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble _value = 0d;
    [UnityEngine.SerializeField] CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble _normalizedValue = 0d;

    public BatteryState(CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble minValue, CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble maxValue) {
        this.minValue = minValue;
        this.maxValue = maxValue;
        // Goes through the Value setter, so a new state starts full with a normalized value of 1.
        Value = maxValue;
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble Value {
        get => _value;
        set {
            _value = value;
            if (_value > maxValue)
                _value = maxValue;
            else if (_value < minValue)
                _value = minValue;
            // Recomputed after clamping on every set: with min 0 and max 200, setting 50 gives
            // 0.25. If minValue equals maxValue this is 0/0, which for doubles is NaN.
            _normalizedValue = (_value - minValue) / (maxValue - minValue);
        }
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble NormalizedValue => _normalizedValue;
}
