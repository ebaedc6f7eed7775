// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredVector2 (Anti-Cheat Toolkit): holds the plain value.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>A Vector2 kept as is (no encryption here); JsonUtility and views read and write it as the plain value.</summary>
    [Serializable]
    public struct ObscuredVector2 : IEquatable<ObscuredVector2>, UnityEngine.StandIn.IPlainValue
    {
        /// <summary>
        /// Nothing here notices a value altered in memory, which the real ObscuredVector2 can
        /// report through ACTk's cheating detector.
        /// </summary>
        [SerializeField] private Vector2 hiddenValue;

        public ObscuredVector2(float x, float y)
        {
            hiddenValue = new Vector2(x, y);
        }

        private ObscuredVector2(Vector2 value)
        {
            hiddenValue = value;
        }

        public float x => hiddenValue.x;
        public float y => hiddenValue.y;

        public static implicit operator ObscuredVector2(Vector2 value) => new ObscuredVector2(value);
        public static implicit operator Vector2(ObscuredVector2 value) => value.hiddenValue;

        public bool Equals(ObscuredVector2 other) => hiddenValue.Equals(other.hiddenValue);
        public override bool Equals(object obj) => obj is ObscuredVector2 other && Equals(other);
        public override int GetHashCode() => hiddenValue.GetHashCode();
        public override string ToString() => hiddenValue.ToString();

        Type UnityEngine.StandIn.IPlainValue.PlainType => typeof(Vector2);
        object UnityEngine.StandIn.IPlainValue.PlainValue => hiddenValue;
        object UnityEngine.StandIn.IPlainValue.WithPlainValue(object value) => new ObscuredVector2((Vector2)value);
    }
}
