/*
 * Selects the decimal or group separator text used by Fraction.ToString.
 */
namespace Cyvatra.Libraries.CSharp.Fractions;

public enum SeparatorType
{
    Whitespace = 1,
    Dot = 2,
    Comma = 3,
    None = 4
}
