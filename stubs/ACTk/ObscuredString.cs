// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredString (Anti-Cheat Toolkit): holds the plain value.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// A string kept as is (no encryption here), null allowed. Compares by value, also with plain
    /// strings; JsonUtility and views read and write it as the plain string.
    /// </summary>
    [Serializable]
    public struct ObscuredString : IEquatable<ObscuredString>, UnityEngine.StandIn.IPlainValue
    {
        /// <summary>
        /// The readable text itself is kept, and no cheating detector is told when the value is
        /// altered in memory, which the real ObscuredString can report through ACTk's detector.
        /// </summary>
        [SerializeField] private string hiddenValue;

        private ObscuredString(string value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredString(string value) => new ObscuredString(value);
        public static implicit operator string(ObscuredString value) => value.hiddenValue;

        public static bool operator ==(ObscuredString a, ObscuredString b) => string.Equals(a.hiddenValue, b.hiddenValue);
        public static bool operator !=(ObscuredString a, ObscuredString b) => !string.Equals(a.hiddenValue, b.hiddenValue);
        public static bool operator ==(ObscuredString a, string b) => string.Equals(a.hiddenValue, b);
        public static bool operator !=(ObscuredString a, string b) => !string.Equals(a.hiddenValue, b);
        public static bool operator ==(string a, ObscuredString b) => string.Equals(a, b.hiddenValue);
        public static bool operator !=(string a, ObscuredString b) => !string.Equals(a, b.hiddenValue);

        public bool Equals(ObscuredString other) => string.Equals(hiddenValue, other.hiddenValue);

        public override bool Equals(object obj)
        {
            if (obj is ObscuredString other)
            {
                return Equals(other);
            }
            return obj is string text && string.Equals(hiddenValue, text);
        }

        public override int GetHashCode() => hiddenValue == null ? 0 : hiddenValue.GetHashCode();
        public override string ToString() => hiddenValue;

        Type UnityEngine.StandIn.IPlainValue.PlainType => typeof(string);
        object UnityEngine.StandIn.IPlainValue.PlainValue => hiddenValue;
        object UnityEngine.StandIn.IPlainValue.WithPlainValue(object value) => new ObscuredString((string)value);
    }
}
