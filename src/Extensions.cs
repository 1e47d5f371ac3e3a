/*
 * Registration helpers for ASP.NET Core MVC that add the Fraction model binder and the Newtonsoft
 * JSON converter for Fraction?.
 */
using System.Diagnostics.CodeAnalysis;
using Cyvatra.Libraries.CSharp.Fractions.Tools;
using Microsoft.AspNetCore.Mvc;

namespace Cyvatra.Libraries.CSharp.Fractions;

public static class Extensions
{
    public static void AddFractionBinder([NotNull] this MvcOptions options)
    {
        // Index 0 puts the provider ahead of the built-in ones, so it is asked first.
        options.ModelBinderProviders.Insert(0, new FractionBinderProvider());
    }

    public static void AddFractionJsonConverter([NotNull] this MvcNewtonsoftJsonOptions options)
    {
        options.SerializerSettings.Converters.Add(new NullableFractionJsonConverter());
    }
}
