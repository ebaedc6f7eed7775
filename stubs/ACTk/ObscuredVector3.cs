// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredVector3 (Anti-Cheat Toolkit): holds the plain value.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>A Vector3 kept as is (no encryption here); JsonUtility and views read and write it as the plain value.</summary>
    [Serializable]
    public struct ObscuredVector3 : IEquatable<ObscuredVector3>, UnityEngine.StandIn.IPlainValue
    {
        [SerializeField] private Vector3 hiddenValue;

        public ObscuredVector3(float x, float y, float z)
        {
            hiddenValue = new Vector3(x, y, z);
        }

        private ObscuredVector3(Vector3 value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredVector3(Vector3 value) => new ObscuredVector3(value);
        public static implicit operator Vector3(ObscuredVector3 value) => value.hiddenValue;

        public bool Equals(ObscuredVector3 other) => hiddenValue.Equals(other.hiddenValue);
        public override bool Equals(object obj) => obj is ObscuredVector3 other && Equals(other);
        public override int GetHashCode() => hiddenValue.GetHashCode();
        public override string ToString() => hiddenValue.ToString();

        Type UnityEngine.StandIn.IPlainValue.PlainType => typeof(Vector3);
        object UnityEngine.StandIn.IPlainValue.PlainValue => hiddenValue;
        object UnityEngine.StandIn.IPlainValue.WithPlainValue(object value) => new ObscuredVector3((Vector3)value);
    }
}
