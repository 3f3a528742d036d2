// Replacement for the JsonFx plug-in: JsonReader.Deserialize<T> and JsonNameAttribute, on System.Text.Json.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace JsonFx.Json
{
	/// <summary>Names the JSON member that a field or property is read from.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class JsonNameAttribute : Attribute
	{
		public JsonNameAttribute(string jsonName) { Name = jsonName; }

		public string Name { get; set; }
	}

	public static class JsonReader
	{
		// Public fields are read too; numbers may be quoted; enums are read by name or number;
		// members missing from the JSON keep their defaults and unknown members are skipped.
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowReadingFromString,
			Converters = { new JsonStringEnumConverter(), new LooseStringConverter() },
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UseJsonNames } }
		};

		/// <summary>Reads the JSON text into a new T; malformed text throws.</summary>
		public static T Deserialize<T>(string value)
		{
			return JsonSerializer.Deserialize<T>(value, options);
		}

		private static void UseJsonNames(JsonTypeInfo info)
		{
			foreach (JsonPropertyInfo property in info.Properties)
			{
				object[] names = property.AttributeProvider == null ? new object[0]
					: property.AttributeProvider.GetCustomAttributes(typeof(JsonNameAttribute), true);
				if (names.Length > 0)
					property.Name = ((JsonNameAttribute)names[0]).Name;
			}
		}

		/// <summary>A string member also takes a number or a boolean, as its JSON text.</summary>
		private class LooseStringConverter : JsonConverter<string>
		{
			public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				switch (reader.TokenType)
				{
					case JsonTokenType.String: return reader.GetString();
					case JsonTokenType.Null: return null;
					case JsonTokenType.Number:
					case JsonTokenType.True:
					case JsonTokenType.False:
						using (JsonDocument document = JsonDocument.ParseValue(ref reader))
							return document.RootElement.GetRawText();
					default: throw new JsonException("A string was expected, not " + reader.TokenType + ".");
				}
			}

			public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
			{
				writer.WriteStringValue(value);
			}
		}
	}
}
