using System;
using System.Runtime.CompilerServices;
using LitJson;
using ProtoBuf.Meta;

/// <summary>
/// An int value used for player, bag and fortress numbers in the network data (MainData.cs).
/// It is a plain int: converts to and from int, compares with ints and enum values, and is
/// written by protobuf-net and LitJson exactly as an int would be.
/// </summary>
public struct SmartInt : IEquatable<SmartInt>
{
    int mValue;

    public SmartInt(int value)
    {
        mValue = value;
    }

    public int ToInt()
    {
        return mValue;
    }

    public override string ToString()
    {
        return mValue.ToString();
    }

    public bool Equals(SmartInt other)
    {
        return mValue == other.mValue;
    }

    public override bool Equals(object obj)
    {
        if (obj is SmartInt)
        {
            return mValue == ((SmartInt)obj).mValue;
        }
        if (obj is int)
        {
            return mValue == (int)obj;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return mValue.GetHashCode();
    }

    public static implicit operator SmartInt(int value)
    {
        return new SmartInt(value);
    }

    public static implicit operator int(SmartInt value)
    {
        return value.mValue;
    }

    public static explicit operator uint(SmartInt value)
    {
        return (uint)value.mValue;
    }

    public static explicit operator ulong(SmartInt value)
    {
        return (ulong)value.mValue;
    }

    public static explicit operator long(SmartInt value)
    {
        return value.mValue;
    }

    public static explicit operator float(SmartInt value)
    {
        return value.mValue;
    }

    /// <summary>
    /// Lets code cast to its enums, e.g. (ECampType)attrib.camp: the value is boxed as an
    /// int-based enum, which unboxes to any enum whose underlying type is int.
    /// </summary>
    public static explicit operator Enum(SmartInt value)
    {
        return (Enum)Enum.ToObject(typeof(IntEnum), value.mValue);
    }

    public static bool operator ==(SmartInt a, Enum b)
    {
        return b != null && a.mValue == Convert.ToInt32(b);
    }

    public static bool operator !=(SmartInt a, Enum b)
    {
        return !(a == b);
    }

    public static SmartInt operator ++(SmartInt value)
    {
        return new SmartInt(value.mValue + 1);
    }

    public static SmartInt operator --(SmartInt value)
    {
        return new SmartInt(value.mValue - 1);
    }

    enum IntEnum
    {
    }

    /// <summary>
    /// Runs when the game assembly loads, before anything is serialised: protobuf-net writes a
    /// SmartInt through int, LitJson writes it as a number and reads it from one (LitJson reads
    /// numbers beyond the int range as long).
    /// </summary>
    [ModuleInitializer]
    internal static void Register()
    {
        RuntimeTypeModel.Default.Add(typeof(SmartInt), false).SetSurrogate(typeof(int));
        JsonMapper.RegisterExporter<SmartInt>((value, writer) => writer.Write(value.mValue));
        JsonMapper.RegisterImporter<int, SmartInt>(value => new SmartInt(value));
        JsonMapper.RegisterImporter<long, SmartInt>(value => new SmartInt((int)value));
    }
}
