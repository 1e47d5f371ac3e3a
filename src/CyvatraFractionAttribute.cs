/*
 * Validation attribute whose IsValid always returns success; for a non-null Fraction it writes
 * back into the validated property a new Fraction whose minor digits, taken at the value's own
 * accuracy, are reread at the attribute's accuracy.
 */
using System.ComponentModel.DataAnnotations;

namespace Cyvatra.Libraries.CSharp.Fractions;

public class CyvatraFractionAttribute : ValidationAttribute
{
    private readonly uint accuracy;

    public CyvatraFractionAttribute(uint accuracy)
    {
        this.accuracy = accuracy;
    }

    protected override ValidationResult? IsValid(object? value, ValidationContext context)
    {
        if (value == null) return ValidationResult.Success;

        var v = (Fraction)value;
        var p = context.ObjectType.GetProperty(context.MemberName!)!;
        p.SetValue(context.ObjectInstance, new Fraction(v.MinorFormat, accuracy));

        return ValidationResult.Success;
    }
}
