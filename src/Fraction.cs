/*
 * Represents a decimal amount as a double plus an accuracy, the count of decimal digits used
 * whenever it is turned into an integer minor form, compared or printed. Values come in as doubles
 * or as minor integers scaled down by ten to the accuracy, and leave as minor integers, doubles or
 * formatted text. Arithmetic works on the doubles and gives the result the larger accuracy of its
 * operands, while equality and ordering compare minor forms at that larger accuracy, so digits
 * beyond it are ignored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Cyvatra.Libraries.CSharp.Fractions;

public struct Fraction
{
    public const uint DefaultAccuracy = 6;

    public static Fraction Zero { get; } = GetZero(DefaultAccuracy);

    private readonly double raw;
    
    /// <summary>
    /// Not readonly, so ChangeAccuracy can set it through the Accuracy setter in an object
    /// initializer on a copy.
    /// </summary>
    private uint accuracy;
    
    public Fraction(double raw, uint accuracy)
    {
        this.raw = raw;
        this.accuracy = accuracy;
    }

    public Fraction(long raw, uint accuracy)
    {
        // Scales minor units down: 150 at accuracy 2 gives 1.5.
        this.raw = (double)raw / Exponent(accuracy);
        this.accuracy = accuracy;
    }

    public Fraction(Fraction source)
        : this(source.raw, source.accuracy)
    { }

    public long MinorFormat => GetMinorFormat(Accuracy);

    public uint Accuracy
    {
        get => accuracy;
        set => accuracy = (uint)Math.Abs(value);
    }

    public int Sign => Math.Sign(raw);

    public Fraction Abs => new Fraction(Math.Abs(raw), Accuracy);

    /// <summary>
    /// Depends on the accuracy: 0.0000004 at accuracy 6 scales to 0.4, rounds to 0 and counts as
    /// zero.
    /// </summary>
    public bool IsZero => MinorFormat == 0;

    public long GetMinorFormat(uint accuracy)
    {
        // Rounds halves away from zero, so 0.125 at accuracy 2 scales to 12.5 and gives 13, and
        // -0.125 gives -13.
        return (long)Math.Round(raw * Exponent(accuracy), MidpointRounding.AwayFromZero);
    }

    public static Fraction GetZero(uint accuracy)
    {
        return new Fraction(0L, accuracy);
    }

    public Fraction Round()
        => Round(0, MidpointRounding.AwayFromZero);

    public Fraction Round(int digits)
        => Round(digits, MidpointRounding.AwayFromZero);

    public Fraction Round(MidpointRounding mode)
        => Round(0, mode);

    public Fraction Round(int digits, MidpointRounding mode)
    {
        // Rounds the stored double itself, not just its display, and keeps the current accuracy.
        return new Fraction(Math.Round(ToDouble(), digits, mode), accuracy);
    }

    public Fraction ChangeAccuracy(uint accuracy)
    {
        // Copies the double unchanged; only later minor forms, comparisons and text use the new
        // accuracy.
        return new Fraction(this)
        {
            Accuracy = accuracy,
        };
    }
    
    public static Func<string, Fraction> FractionFromMinor(uint accuracy)
    {
        return v =>
        {
            // long.Parse throws on text that is not an integer, unlike the nullable variant below.
            var minor = long.Parse(v);
            return new Fraction(minor, accuracy);
        };
    }
    
    public static Func<string, Fraction?> NullableFractionFromMinor(uint accuracy)
    {
        return v =>
        {
            // The literal text null and any unparseable text both give null instead of an error.
            if (v == "null")
                return null;

            if (long.TryParse(v, out var minor))
            {
                return new Fraction(minor, accuracy);
            }

            return null;
        };
    }
    
    public static Fraction FractionFromMinor(string value)
    {
        // Reads the text as minor units at DefaultAccuracy, so 1500000 gives 1.5.
        var minor = long.Parse(value); 
            return new Fraction(minor, DefaultAccuracy);
    }

    public double ToDouble()
        => raw;

    public override string ToString()
    {
        return ToString(SeparatorType.Dot);
    }
    
    public string ToString(SeparatorType @decimal)
    {
        return ToString(@decimal, SeparatorType.None);
    }

    public string ToString(SeparatorType @decimal, SeparatorType grouping)
    {
        long minorFormat = MinorFormat;
        long exponent = Exponent(Accuracy);
        string negativeSign = string.Empty;

        // Taking the sign off first keeps major and remainder non-negative, so -0.5 still prints
        // its sign although its integer part is zero.
        if (minorFormat < 0)
        {
            minorFormat = Math.Abs(minorFormat);
            negativeSign = "-";
        }

        long major = minorFormat / exponent;

        var minorStack = new Stack<long>();
        int count = 0;
        // The remainder holds the fractional digits as an integer, without their leading zeros.
        long decFormat = minorFormat % exponent;

        // Pushes digits from the lowest up until Accuracy digits exist, restoring leading zeros;
        // the stack then yields them highest first. For 1234.05 at accuracy 2, minor 123405 splits
        // into major 1234 and remainder 5, giving digits 0 and 5.
        while (count < Accuracy || decFormat != 0)
        {
            minorStack.Push(decFormat % 10);
            decFormat /= 10;
            count += 1;
        }
        
        string decimalSeparator = GetSeparator(@decimal);
        string groupSeparator = GetSeparator(grouping);
        
        // you must set the number group separator (NumberGroupSeparator)
        var culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        culture.NumberFormat.NumberGroupSeparator = groupSeparator;

        // N0 prints the integer part with no decimals, grouped by the chosen separator with the
        // current culture's group sizes.
        string value = negativeSign + major.ToString("N0", culture);
        string minorPart = string.Join(string.Empty, minorStack);
        // With accuracy 0 the decimal separator is left out as well as the digits.
        return Accuracy == 0 ? value : value + decimalSeparator + minorPart;
    }

    private string GetSeparator(SeparatorType type)
    {
        // Values outside the four named ones, such as a default zero, throw.
        return type switch
        {
            SeparatorType.Whitespace => " ",
            SeparatorType.Dot => ".",
            SeparatorType.Comma => ",",
            SeparatorType.None => string.Empty,
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, "Unrecognized separator type")
        };
    }

    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;
        if (obj is Fraction fraction)
            return this == fraction;
        // A double argument is compared at this value's accuracy through the double == overload.
        if (obj is double raw)
            return this == raw;
        return false;
    }

    /// <summary>
    /// Uses the value of the minor form at the value's own accuracy, so 1.5 at accuracy 1 and 1.50
    /// at accuracy 2 hash alike, as == finds them equal.
    /// </summary>
    public override int GetHashCode() => ((double)MinorFormat / Exponent(Accuracy)).GetHashCode();

    /// <summary>
    /// Math.Pow gives a double that is cast to long: accuracy 6 gives 1000000.
    /// </summary>
    private static long Exponent(uint power) => (long)Math.Pow(10, power);

    /// <summary>
    /// Adds the doubles and keeps the larger accuracy: 1.25 at accuracy 2 plus 0.5 at accuracy 6 is
    /// 1.75 at accuracy 6.
    /// </summary>
    public static Fraction operator +(Fraction left, Fraction right) =>
        new Fraction(left.ToDouble() + right.ToDouble(), Math.Max(left.Accuracy, right.Accuracy));
    /// <summary>
    /// A plain number takes the Fraction's accuracy, so mixed results keep that accuracy.
    /// </summary>
    public static Fraction operator +(Fraction left, long right) =>
        left + new Fraction((double)right, left.Accuracy);
    public static Fraction operator +(long left, Fraction right) => right + left;
    public static Fraction operator +(Fraction left, double right) =>
        left + new Fraction(right, left.accuracy);
    public static Fraction operator +(double left, Fraction right) => right + left;
    public static Fraction operator -(Fraction left, Fraction right) =>
        new Fraction(left.ToDouble() - right.ToDouble(), Math.Max(left.Accuracy, right.Accuracy));

    public static Fraction operator -(Fraction left, long right) =>
        left - new Fraction((double)right, left.Accuracy);
    /// <summary>
    /// The number is placed on the left so subtraction keeps its order.
    /// </summary>
    public static Fraction operator -(long left, Fraction right) =>
        new Fraction((double)left, right.Accuracy) - right;
    public static Fraction operator -(Fraction left, double right) =>
        left - new Fraction(right, left.Accuracy);
    public static Fraction operator -(double left, Fraction right) =>
        new Fraction(left, right.Accuracy) - right;

    public static Fraction operator *(Fraction left, Fraction right) =>
        new Fraction(left.ToDouble() * right.ToDouble(), Math.Max(left.Accuracy, right.Accuracy));

    public static Fraction operator *(Fraction left, long right) =>
        left * new Fraction((double)right, left.Accuracy);
    public static Fraction operator *(long left, Fraction right) => right * left;
    public static Fraction operator *(Fraction left, double right) =>
        left * new Fraction(right, left.Accuracy);
    public static Fraction operator *(double left, Fraction right) => right * left;

    public static Fraction operator /(Fraction left, Fraction right) =>
        new Fraction(left.ToDouble() / right.ToDouble(), Math.Max(left.Accuracy, right.Accuracy));

    public static Fraction operator /(Fraction left, long right) =>
        left / new Fraction((double)right, left.Accuracy);
    public static Fraction operator /(long left, Fraction right) =>
        new Fraction((double)left, right.Accuracy) / right;
    public static Fraction operator /(Fraction left, double right) =>
        left / new Fraction(right, left.Accuracy);
    public static Fraction operator /(double left, Fraction right) =>
        new Fraction(left, right.Accuracy) / right;

    public static bool operator ==(Fraction left, Fraction right)
    {
        // Both sides are rounded to the larger accuracy before comparing: 1.0000001 at accuracy 6
        // equals 1.0 at accuracy 2, as both give 1000000.
        uint accuracy = Math.Max(left.Accuracy, right.Accuracy);
        return left.GetMinorFormat(accuracy) == right.GetMinorFormat(accuracy);
    }
    public static bool operator ==(Fraction left, double right) =>
        left == new Fraction(right, left.Accuracy);

    public static bool operator !=(Fraction left, Fraction right) => !(left == right);
    public static bool operator !=(Fraction left, double right) => left != new Fraction(right, left.Accuracy);

    public static bool operator <(Fraction left, Fraction right)
    {
        uint accuracy = Math.Max(left.Accuracy, right.Accuracy);
        return left.GetMinorFormat(accuracy) < right.GetMinorFormat(accuracy);
    }
    public static bool operator <(Fraction left, double right) => left < new Fraction(right, left.Accuracy);
    
    public static bool operator >(Fraction left, Fraction right)
    {
        uint accuracy = Math.Max(left.Accuracy, right.Accuracy);
        return left.GetMinorFormat(accuracy) > right.GetMinorFormat(accuracy);
    }
    public static bool operator >(Fraction left, double right) => left > new Fraction(right, left.Accuracy);

    /// <summary>
    /// Doubles convert at DefaultAccuracy, and back to the stored double without rounding.
    /// </summary>
    public static implicit operator Fraction(double source) => new Fraction(source, DefaultAccuracy);
    public static implicit operator double(Fraction source) => source.ToDouble();
}
