// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble (Anti-Cheat Toolkit): holds the plain value.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>A double kept as is (no encryption here); JsonUtility and views read and write it as the plain value.</summary>
    [Serializable]
    public struct ObscuredDouble : IEquatable<ObscuredDouble>, UnityEngine.StandIn.IPlainValue
    {
        [SerializeField] private double hiddenValue;

        private ObscuredDouble(double value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredDouble(double value) => new ObscuredDouble(value);
        public static implicit operator double(ObscuredDouble value) => value.hiddenValue;

        public bool Equals(ObscuredDouble other) => hiddenValue.Equals(other.hiddenValue);
        public override bool Equals(object obj) => obj is ObscuredDouble other && Equals(other);
        public override int GetHashCode() => hiddenValue.GetHashCode();
        public override string ToString() => hiddenValue.ToString();

        Type UnityEngine.StandIn.IPlainValue.PlainType => typeof(double);
        object UnityEngine.StandIn.IPlainValue.PlainValue => hiddenValue;
        object UnityEngine.StandIn.IPlainValue.WithPlainValue(object value) => new ObscuredDouble((double)value);
    }
}
