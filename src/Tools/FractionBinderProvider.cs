/*
 * Supplies FractionBinder for properties and parameters of type Fraction or Fraction?, and returns
 * null for every other type so MVC moves on to its next provider.
 */
using System;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Binders;

namespace Cyvatra.Libraries.CSharp.Fractions.Tools;

internal class FractionBinderProvider : IModelBinderProvider
{
    public IModelBinder? GetBinder(ModelBinderProviderContext context)
    {
        if (context == null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        if (IsFraction(context.Metadata.ModelType))
        {
            return new BinderTypeModelBinder(typeof(FractionBinder));
        }

        return null;
    }

    private bool IsFraction(Type type)
    {
        return typeof(Fraction) == type || typeof(Fraction?) == type;
    }
}
