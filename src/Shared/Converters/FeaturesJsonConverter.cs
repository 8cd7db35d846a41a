/*
 * Writes [Flags] enums as names, such as ReadOnly | Hidden as "ReadOnly, Hidden", by handing them
 * to JsonStringEnumConverter; other enums are not handled.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LANBERO.Shared.Converters;

public class FeaturesJsonConverter : JsonConverterFactory
{
	readonly JsonStringEnumConverter enumConverter = new();

	public override bool CanConvert(Type typeToConvert) => typeToConvert.IsEnum && typeToConvert.IsDefined(typeof(FlagsAttribute), false);

	public override JsonConverter? CreateConverter(Type typeToConvert, JsonSerializerOptions options) => enumConverter.CreateConverter(typeToConvert, options);
}
