/*
 * Tests the Fraction type directly. It covers arithmetic with longs and doubles, equality and
 * hashing across accuracies, rounding, rescaling, separator formatting and parsing from minor-unit
 * strings. The expected strings show ToString printing as many digits after the separator as the
 * value's accuracy.
 */
using Cyvatra.Libraries.CSharp.Fractions;

namespace Fractions.Tests;

public class FractionTests
{
    [Fact]
    public void ArithmeticAndComparison()
    {
        Fraction a = 1.5;

        Assert.Equal("2.750000", (a + new Fraction(1.25, 2)).ToString());
        Assert.Equal("-0.500000", (a - 2L).ToString());
        Assert.Equal("1.500000", (3L - a).ToString());
        Assert.Equal("6.666667", (10L / a).ToString());
        Assert.True(a > new Fraction(1.25, 2));
        Assert.False(new Fraction(1.25, 2) == new Fraction(1.3, 1));
        // 15 at accuracy 1, 150 at accuracy 2 and 1.5 at accuracy 3 are the same value, so the set
        // keeps one entry.
        Assert.Single(new HashSet<Fraction> { new Fraction(15L, 1), new Fraction(150L, 2), new Fraction(1.5, 3) });
    }

    [Fact]
    public void RoundingAndAccuracy()
    {
        // Round changes the value but keeps the accuracy: 2.345 rounded to two digits prints
        // 2.350, and 2.5 rounded to even below prints 2.0.
        Assert.Equal("2.350", new Fraction(2.345, 3).Round(2).ToString());
        Assert.Equal("2.0", new Fraction(2.5, 1).Round(MidpointRounding.ToEven).ToString());
        Assert.Equal("1.23", new Fraction(1.23456, 6).ChangeAccuracy(2).ToString());
        // -1.2345 at three digits rounds away from zero to -1.235, giving -1235 minor units.
        Assert.Equal(-1235, new Fraction(-1.2345, 3).MinorFormat);
        Assert.Equal("1.5000000000", new Fraction(15000000000L, 10).ToString());
        Assert.Equal(15000000000, new Fraction(1.5, 10).MinorFormat);
    }

    [Fact]
    public void FormatsWithSeparators()
    {
        Assert.Equal("0,005", new Fraction(5L, 3).ToString(SeparatorType.Comma));
        Assert.Equal("-123 456,789012",
            new Fraction(-123456.789012, 6).ToString(SeparatorType.Comma, SeparatorType.Whitespace));
        Assert.Equal("-5", new Fraction(-5L, 0).ToString());
        Assert.Equal("1 234 567", new Fraction(1234567L, 0).ToString(SeparatorType.Dot, SeparatorType.Whitespace));
        Assert.Equal("-1,234,567", new Fraction(-1234567L, 0).ToString(SeparatorType.Dot, SeparatorType.Comma));
    }

    [Fact]
    public void ParsesMinorUnits()
    {
        Assert.Equal("123.45", Fraction.FractionFromMinor(2)("12345").ToString());
        Assert.Null(Fraction.NullableFractionFromMinor(2)("null"));
        Assert.Null(Fraction.NullableFractionFromMinor(2)("x"));
        Assert.Throws<FormatException>(() => Fraction.FractionFromMinor("1.5"));
    }
}
