// Stands in for the insurer's server: how it reads what the app sends. The app writes its bodies with Newtonsoft.Json
// (member names as declared, nulls included, dates ISO-8601); this reader is lenient the way Newtonsoft is on the app's
// side: names match whatever their case, numbers may come as strings, DateTime.MinValue means "not given".

using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace MiroVio.Backend;

public sealed class Body
{
    readonly JsonObject _json;
    readonly Dictionary<string, JsonNode> _anyCase = new Dictionary<string, JsonNode>(StringComparer.OrdinalIgnoreCase);

    Body(JsonObject json)
    {
        _json = json ?? new JsonObject();
        // Names match whatever their case. The app's classes may carry two members that differ only by case
        // (ReturnUserData.confirmPhoneNumber and USER_INFO.confirmphoneNumber): the first one with a value wins.
        foreach (var (name, node) in _json)
        {
            if (node != null && !_anyCase.ContainsKey(name))
            {
                _anyCase[name] = node;
            }
        }
    }

    public static async Task<Body> ReadAsync(HttpRequest request)
    {
        try
        {
            using var reader = new StreamReader(request.Body);
            var text = await reader.ReadToEndAsync();
            return Parse(text);
        }
        catch (Exception)
        {
            return new Body(null);
        }
    }

    public static Body Parse(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return new Body(null);
        }
        try
        {
            return new Body(JsonNode.Parse(text) as JsonObject);
        }
        catch (JsonException)
        {
            return new Body(null);
        }
    }

    JsonValue Value(string name)
    {
        return _anyCase.TryGetValue(name, out var node) ? node as JsonValue : null;
    }

    public string Str(string name)
    {
        var value = Value(name);
        if (value == null)
        {
            return null;
        }
        var text = value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
        text = text?.Trim();
        return string.IsNullOrEmpty(text) ? null : text;
    }

    public decimal? Dec(string name)
    {
        var value = Value(name);
        if (value == null)
        {
            return null;
        }
        if (value.GetValueKind() == JsonValueKind.Number)
        {
            return value.GetValue<decimal>();
        }
        return decimal.TryParse(Str(name), NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : null;
    }

    public int? Int(string name)
    {
        var d = Dec(name);
        return d.HasValue ? (int)Math.Round(d.Value) : null;
    }

    public double? Double(string name)
    {
        var d = Dec(name);
        return d.HasValue ? (double)d.Value : null;
    }

    public bool? Bool(string name)
    {
        var value = Value(name);
        if (value == null)
        {
            return null;
        }
        var kind = value.GetValueKind();
        if (kind == JsonValueKind.True || kind == JsonValueKind.False)
        {
            return value.GetValue<bool>();
        }
        var text = Str(name);
        return text switch
        {
            "Y" or "y" or "true" or "True" => true,
            "N" or "n" or "false" or "False" => false,
            _ => null,
        };
    }

    /// <summary>A date as the app wrote it (the clock time it shows, offset dropped); DateTime.MinValue reads as absent.</summary>
    public DateTime? Date(string name)
    {
        var text = Str(name);
        if (text == null)
        {
            return null;
        }
        if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var withOffset))
        {
            var date = withOffset.DateTime;
            return date.Year <= 1 ? null : date;
        }
        return null;
    }

    public bool Has(string name)
    {
        return _anyCase.ContainsKey(name);
    }

    public IReadOnlyList<Body> List(string name)
    {
        if (_anyCase.TryGetValue(name, out var node) && node is JsonArray array)
        {
            return array.Select(item => new Body(item as JsonObject)).ToList();
        }
        return Array.Empty<Body>();
    }
}

public static class Text
{
    /// <summary>Ghana numbers as the store keeps them: digits only, +233/233 turned into the leading 0.</summary>
    public static string Phone(string phone)
    {
        if (string.IsNullOrWhiteSpace(phone))
        {
            return null;
        }
        var digits = new string(phone.Where(char.IsDigit).ToArray());
        if (digits.StartsWith("233") && digits.Length == 12)
        {
            digits = "0" + digits.Substring(3);
        }
        return digits.Length == 0 ? null : digits;
    }

    public static bool Same(string a, string b)
    {
        return !string.IsNullOrEmpty(a) && string.Equals(a.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>A vehicle registration number without spaces or dashes, upper case (GR 1234-20 = GR123420).</summary>
    public static string RegNo(string regNo)
    {
        return string.IsNullOrWhiteSpace(regNo) ? null : new string(regNo.Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
    }

    public static decimal Money(decimal amount)
    {
        return Math.Round(amount, 2, MidpointRounding.AwayFromZero);
    }

    public static string Html(object value)
    {
        return System.Net.WebUtility.HtmlEncode(value?.ToString() ?? "");
    }

    public static string Amount(decimal? amount)
    {
        return amount.HasValue ? amount.Value.ToString("N2", CultureInfo.InvariantCulture) : "";
    }

    public static string Day(DateTime? date)
    {
        return date.HasValue ? date.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) : "";
    }
}

/// <summary>Writes dates as the insurer's Web API did: local clock time, no offset ("2025-05-01T00:00:00").</summary>
public sealed class PlainDateTimeConverter : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return DateTimeOffset.Parse(reader.GetString() ?? "", CultureInfo.InvariantCulture).DateTime;
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value.ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture));
    }
}
