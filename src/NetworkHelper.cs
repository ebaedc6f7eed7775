/*
 * Converts Vector3 values to and from three-element float arrays and turns objects into bytes and
 * back with BinaryFormatter. Deserialize reads through a binder that admits only a fixed list of
 * types, so a payload naming any other type ends in a SerializationException instead of a result.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class NetworkHelper {

    /// <summary>
    /// Reads only indices 0 to 2, so a shorter array throws IndexOutOfRangeException and any extra
    /// elements are ignored.
    /// </summary>
    public static Vector3 FloatArrayToVector3(float[] _array)
    {
        return new Vector3(_array[0], _array[1], _array[2]);
    }

    public static float[] Vector3ToFloatArray(Vector3 _vector)
    {
        return new float[] { _vector.x, _vector.y, _vector.z };
    }

    public static byte[] Serialize<T>(T _param)
    {
        BinaryFormatter converter = new BinaryFormatter();
        MemoryStream stream = new MemoryStream();
        converter.Serialize(stream, _param);
        return stream.ToArray();
    }

    public static T Deserialize<T>(byte[] _param)
    {
        BinaryFormatter converter = new BinaryFormatter();
        converter.Binder = new InitArgsBinder();
        MemoryStream stream = new MemoryStream();
        stream.Write(_param, 0, _param.Length);
        // Writing left the position at the end, so without this rewind Deserialize would find no
        // data to read.
        stream.Seek(0, SeekOrigin.Begin);
        T result = (T)converter.Deserialize(stream);
        return result;
    }

    // The payload comes from the other player, so only the types that consumables take as init args are read;
    // any other type stops the read before an object of it is made.
    private class InitArgsBinder : SerializationBinder
    {
        private static readonly Type[] allowedTypes = {
            typeof(object[]), typeof(ConsumableInitInfo), typeof(UndyingHeroInitInfo), typeof(CallingCardInitInfo),
            typeof(CallingUnitType), typeof(ObscuredInt), typeof(ObscuredInt[]), typeof(ObscuredFloat),
            typeof(HeroId), typeof(HeroId[]), typeof(List<HeroId>)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type type in allowedTypes)
            {
                // Matching uses the full type name alone, and the assembly name passed in is never
                // compared.
                if (type.FullName == typeName)
                {
                    return type;
                }
            }
            throw new SerializationException("Not a consumable init arg: " + typeName);
        }
    }
}
