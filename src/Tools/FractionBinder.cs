/*
 * Binds a Fraction or Fraction? from the first request value under the model name, reading the
 * text as an integer of minor units at DefaultAccuracy, so 1500000 binds as 1.5. Missing or blank
 * input binds to null for the nullable type and adds a model error for the plain one; non-integer
 * text also adds an error.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Cyvatra.Libraries.CSharp.Fractions.Tools;

internal class FractionBinder : IModelBinder
{
    public Task BindModelAsync(ModelBindingContext bindingContext)
    {
        if (bindingContext == null)
        {
            throw new ArgumentNullException(nameof(bindingContext));
        }

        if (!TryParseValue(bindingContext, out var result))
        {
            // Result stays unset, so no model value is bound and the errors already in ModelState
            // explain why.
            return Task.CompletedTask;
        }

        bindingContext.Result = ModelBindingResult.Success(result);
        return Task.CompletedTask;
    }

    private string? GetModelValueFrom(ModelBindingContext context)
    {
        var keyValue = context.ModelName;
        var value = context.ValueProvider.GetValue(keyValue);

        if (value == ValueProviderResult.None)
            return null;
        
        // Recording the raw value in ModelState keeps it available alongside any error added
        // later.
        context.ModelState.SetModelValue(keyValue, value);
            
        return value.FirstValue;
    }

    private bool TryParseValue(ModelBindingContext context, out Fraction? parsedFraction)
    {
        parsedFraction = default;
        
        var sValue = GetModelValueFrom(context);

        if (string.IsNullOrWhiteSpace(sValue))
        {
            return IsValidNull(context);
        }
        
        if (!long.TryParse(sValue, out long lValue))
        {
            context.ModelState.TryAddModelError(context.ModelName, "Value must be a Fraction.");
            return false;
        }
        
        parsedFraction = new Fraction(lValue, Fraction.DefaultAccuracy);
        return true;
    }

    private bool IsValidNull(ModelBindingContext context)
    {
        if (typeof(Fraction) == context.ModelType)
        {
            context.ModelState.TryAddModelError(context.ModelName, "Value must be not null.");
            return false;
        }

        return true;
    }
}
