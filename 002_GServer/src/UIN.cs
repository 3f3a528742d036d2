using System;
using System.Globalization;
using System.Threading;

/// <summary>
/// 8-byte identifier. Its text form is 16 upper-case hex digits; two UINs are equal when their
/// values are, so a UIN parsed again finds the same dictionary entry.
/// </summary>
[Serializable]
public class UIN : IEquatable<UIN>
{
    /// <summary>
    /// The all-zero id: the null marker on the wire.
    /// </summary>
    public static readonly UIN EmptyUin = new UIN(0);

    private static readonly Random random = new Random();

    // Starts at a random point so ids of different runs rarely meet; counts up so ids of one run never do.
    private static long lastNew = ((long)random.Next() << 31 | (long)random.Next()) + 1;

    internal readonly ulong Value;

    internal UIN(ulong value)
    {
        Value = value;
    }

    /// <summary>
    /// A fresh id on every read.
    /// </summary>
    public static UIN NewUin
    {
        get { return new UIN((ulong)Interlocked.Increment(ref lastNew)); }
    }

    public static UIN LoadFromString(string hex)
    {
        return new UIN(ulong.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Empty text (an absent value) gives null.
    /// </summary>
    public static explicit operator UIN(string hex)
    {
        return string.IsNullOrEmpty(hex) ? null : LoadFromString(hex);
    }

    public static bool operator ==(UIN a, UIN b)
    {
        return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.Value == b.Value);
    }

    public static bool operator !=(UIN a, UIN b)
    {
        return !(a == b);
    }

    public bool Equals(UIN other)
    {
        return this == other;
    }

    public override bool Equals(object obj)
    {
        return this == (obj as UIN);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    public override string ToString()
    {
        return Value.ToString("X16", CultureInfo.InvariantCulture);
    }
}
