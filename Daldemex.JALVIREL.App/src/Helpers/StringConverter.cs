/*
 * Lets System.Text.Json fill string properties from JSON numbers as well as JSON strings, so 3.5
 * and "3.5" both read as the text "3.5"; writing always emits a JSON string.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Daldemex.JALVIREL.App.Helpers
{
    public class StringConverter : JsonConverter<String>
    {
        public override String Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Number)
                return reader.GetDecimal().ToString(System.Globalization.CultureInfo.InvariantCulture);
            else if (reader.TokenType == JsonTokenType.String)
                return reader.GetString();

            // Other tokens, such as true, false, arrays or objects, fail deserialization.
            throw new JsonException();
        }

        public override void Write(Utf8JsonWriter writer, String value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value);
        }
    }
}
