// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredInt (Anti-Cheat Toolkit): holds the plain value.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>An int kept as is (no encryption here); JsonUtility and views read and write it as the plain value.</summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, UnityEngine.StandIn.IPlainValue
    {
        [SerializeField] private int hiddenValue;

        private ObscuredInt(int value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.hiddenValue;

        public static ObscuredInt operator ++(ObscuredInt value) => new ObscuredInt(value.hiddenValue + 1);

        public bool Equals(ObscuredInt other) => hiddenValue.Equals(other.hiddenValue);
        public override bool Equals(object obj) => obj is ObscuredInt other && Equals(other);
        public override int GetHashCode() => hiddenValue.GetHashCode();
        public override string ToString() => hiddenValue.ToString();

        Type UnityEngine.StandIn.IPlainValue.PlainType => typeof(int);
        object UnityEngine.StandIn.IPlainValue.PlainValue => hiddenValue;
        object UnityEngine.StandIn.IPlainValue.WithPlainValue(object value) => new ObscuredInt((int)value);
    }
}
