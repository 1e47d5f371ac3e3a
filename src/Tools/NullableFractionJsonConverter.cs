/*
 * Reads Fraction? values from JSON integers or numeric strings as minor units at DefaultAccuracy,
 * so 1500000 or "1500000" becomes 1.5, and writes them back as the integer minor form at the
 * value's own accuracy.
 */
using Newtonsoft.Json;
using System;


namespace Cyvatra.Libraries.CSharp.Fractions.Tools;

internal class NullableFractionJsonConverter : JsonConverter<Fraction?>
{
    public override Fraction? ReadJson(JsonReader reader, Type type, Fraction? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        if (JsonToken.Null == reader.TokenType)
        {
            // A JSON null is accepted only when the requested type is the nullable one.
            if (typeof(Fraction?) == type)
            {
                return null;
            }

            throw new JsonException("Fraction can't be null.");
        }

        if (JsonToken.Integer == reader.TokenType ||
            JsonToken.String == reader.TokenType)
        {
            string? value = reader.Value?.ToString();

            // A string such as "1.5" fails the integer parse and throws.
            if (!long.TryParse(value, out long lValue))
            {
                throw new JsonException("Fraction must be number.");
            }
            
            return new Fraction(lValue, Fraction.DefaultAccuracy);
        }

        throw new JsonException("Can't parse fraction.");
    }

    public override void WriteJson(JsonWriter writer, Fraction? value, JsonSerializer serializer)
    {
        writer.WriteValue(value!.Value.MinorFormat);
    }
}
