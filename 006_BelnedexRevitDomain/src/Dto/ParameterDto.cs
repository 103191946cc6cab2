/*
 * Carries one parameter definition and value through JSON. ParameterDto holds the name, BIPKey,
 * optional GUID, type, unit, value and AddMode target; FromJson reads it and ToJson writes it.
 * AddTarget goes through AddModeJsonConverter both ways, so it is written as its integer and read
 * from either an integer or a name.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;

namespace Belnedex.Revit.Domain.Dto
{
    public enum AddMode
    {
        None = 0,
        Space = 1,
        FamilySymbol = 2,
        FamilyInstance = 3
    }

    public class ParameterDto
    {
        public ParameterDto() { }

        /// <summary>
        /// Copyコンストラクタ
        /// </summary>
        /// <param name="other"></param>
        public ParameterDto(ParameterDto other)
        {
            // Copies all seven properties; they are strings and an enum, so the copy shares no
            // mutable state with other.
            Name = other.Name;
            BIPKey = other.BIPKey;
            GUID = other.GUID;
            Type = other.Type;
            Unit = other.Unit;
            Value = other.Value;
            AddTarget = other.AddTarget;
        }

        public string Name { get; set; } = string.Empty;
        public string BIPKey { get; set; } = string.Empty;
        public string? GUID { get; set; }
        public string Type { get; set; } = string.Empty;
        public string Unit { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;

        [JsonConverter(typeof(AddModeJsonConverter))]
        public AddMode AddTarget { get; set; }

        /// <summary>
        /// JSON文字列で生成する
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static ParameterDto FromJson(string json)
        {
            // Only NumberHandling matters when reading, because the encoder and indentation
            // settings affect writing alone. Property names still match case-sensitively, so a key
            // "name" is not bound to Name.
            var settings = new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),
                WriteIndented = true,
                NumberHandling = JsonNumberHandling.AllowReadingFromString
            };
            return JsonSerializer.Deserialize<ParameterDto>(json, settings)!;
        }

        /// <summary>
        /// JSON文字列に変換
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            return JsonSerializer.Serialize(this);
        }
    }

    public class AddModeJsonConverter : JsonConverter<AddMode>
    {
        public override AddMode Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            string? value = string.Empty;
            // A numeric token is turned into its text so both forms share one parse: 3 becomes "3"
            // and parses to FamilyInstance, while the string "Space" parses to Space.
            if (reader.TokenType == JsonTokenType.Number)
            {
                value = reader.GetInt32().ToString();
            }
            else if(reader.TokenType == JsonTokenType.String)
            {
                value = reader.GetString();
            }
            else
            {
                value = reader.GetString();
            }
            // Parsing is case-sensitive and any failure yields default, i.e. None: "space" or an
            // empty string both become None.
            if (!Enum.TryParse(value, out AddMode addMode))
            {
                return default;
            }
            return addMode;
        }

        public override void Write(Utf8JsonWriter writer, AddMode addMode, JsonSerializerOptions options)
        {
            writer.WriteNumberValue((int)addMode);
        }
    }
}
