// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredBool (Anti-Cheat Toolkit): holds the plain value.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>A bool kept as is (no encryption here); JsonUtility and views read and write it as the plain value.</summary>
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>, UnityEngine.StandIn.IPlainValue
    {
        [SerializeField] private bool hiddenValue;

        private ObscuredBool(bool value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool value) => value.hiddenValue;

        public bool Equals(ObscuredBool other) => hiddenValue.Equals(other.hiddenValue);
        public override bool Equals(object obj) => obj is ObscuredBool other && Equals(other);
        public override int GetHashCode() => hiddenValue.GetHashCode();
        public override string ToString() => hiddenValue.ToString();

        Type UnityEngine.StandIn.IPlainValue.PlainType => typeof(bool);
        object UnityEngine.StandIn.IPlainValue.PlainValue => hiddenValue;
        object UnityEngine.StandIn.IPlainValue.WithPlainValue(object value) => new ObscuredBool((bool)value);
    }
}
