/*
 * Serializable records tying a timeframe to a value, in int, float and int min/max forms.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class TimeframeInt {
    public ObscuredInt timeframe;
    public ObscuredInt value;
}

[Serializable]
public class TimeframeFloat {
    public ObscuredFloat timeframe;
    public ObscuredFloat value;
}

[Serializable]
public class TimeframeMMInt {
    public ObscuredInt timeframe;
    public ObscuredInt minValue;
    public ObscuredInt maxValue;
}
