// Stand-in for Xam.Plugins.Settings 3.x (Plugin.Settings, Plugin.Settings.Abstractions): the app's key/value
// settings, kept in a JSON file (MIROVIO_SETTINGS, default ~/.mirovio/settings.json) that is read again on every
// access, so a restart of the app finds what was stored before.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only string, int and DateTime overloads are declared here, and none takes the plug-in's
    /// optional fileName argument. The plug-in also offers bool, long, double, float, decimal and
    /// Guid overloads.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, DateTime value);

        void Remove(string key);
        void Clear();
        bool Contains(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly ISettings Implementation = new FileSettings();

        public static ISettings Current => Implementation;
    }

    internal sealed class FileSettings : ISettings
    {
        private static readonly object Gate = new object();

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return Read(key, out var text) ? text : defaultValue;
        }

        public int GetValueOrDefault(string key, int defaultValue)
        {
            if (Read(key, out var text)
                && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
            {
                return value;
            }
            return defaultValue;
        }

        public DateTime GetValueOrDefault(string key, DateTime defaultValue)
        {
            if (Read(key, out var text)
                && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var value))
            {
                return value;
            }
            return defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            return Write(key, value);
        }

        public bool AddOrUpdateValue(string key, int value)
        {
            return Write(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool AddOrUpdateValue(string key, DateTime value)
        {
            return Write(key, value.ToString("o", CultureInfo.InvariantCulture));
        }

        public void Remove(string key)
        {
            Write(key, null);
        }

        public void Clear()
        {
            lock (Gate)
            {
                Save(PathFor(), new Dictionary<string, string>());
            }
        }

        public bool Contains(string key)
        {
            return Read(key, out _);
        }

        private static bool Read(string key, out string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            lock (Gate)
            {
                return Load(PathFor()).TryGetValue(key, out value);
            }
        }

        // A null value removes the key, as the plug-in does.
        private static bool Write(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            lock (Gate)
            {
                var path = PathFor();
                var values = Load(path);
                if (value == null)
                {
                    if (!values.Remove(key))
                    {
                        return true;
                    }
                }
                else
                {
                    values[key] = value;
                }
                Save(path, values);
                return true;
            }
        }

        // MIROVIO_SETTINGS is read at use time.
        private static string PathFor()
        {
            var main = Environment.GetEnvironmentVariable("MIROVIO_SETTINGS");
            if (string.IsNullOrWhiteSpace(main))
            {
                var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                if (string.IsNullOrEmpty(home))
                {
                    home = Environment.GetEnvironmentVariable("HOME") ?? Directory.GetCurrentDirectory();
                }
                main = Path.Combine(home, ".mirovio", "settings.json");
            }
            return main;
        }

        private static Dictionary<string, string> Load(string path)
        {
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            var text = File.ReadAllText(path, Encoding.UTF8);
            return FlatJson.Parse(text);
        }

        private static void Save(string path, Dictionary<string, string> values)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            var temp = path + ".tmp";
            File.WriteAllText(temp, FlatJson.Write(values), new UTF8Encoding(false));
            if (File.Exists(path))
            {
                File.Replace(temp, path, null);
            }
            else
            {
                File.Move(temp, path);
            }
        }
    }

    // A JSON object whose values are strings (numbers, true/false are kept as their text; null drops the key).
    internal static class FlatJson
    {
        public static string Write(Dictionary<string, string> values)
        {
            var builder = new StringBuilder();
            builder.Append("{\n");
            var first = true;
            var keys = new List<string>(values.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (var key in keys)
            {
                if (!first)
                {
                    builder.Append(",\n");
                }
                first = false;
                builder.Append("  ");
                Quote(builder, key);
                builder.Append(": ");
                Quote(builder, values[key]);
            }
            builder.Append("\n}\n");
            return builder.ToString();
        }

        public static Dictionary<string, string> Parse(string text)
        {
            var values = new Dictionary<string, string>();
            var position = 0;
            SkipSpace(text, ref position);
            if (position >= text.Length)
            {
                return values;
            }
            Expect(text, ref position, '{');
            SkipSpace(text, ref position);
            if (Peek(text, position) == '}')
            {
                return values;
            }
            while (true)
            {
                SkipSpace(text, ref position);
                var key = ReadString(text, ref position);
                SkipSpace(text, ref position);
                Expect(text, ref position, ':');
                SkipSpace(text, ref position);
                var value = Peek(text, position) == '"' ? ReadString(text, ref position) : ReadBare(text, ref position);
                if (value != null)
                {
                    values[key] = value;
                }
                SkipSpace(text, ref position);
                var next = Peek(text, position);
                position++;
                if (next == '}')
                {
                    return values;
                }
                if (next != ',')
                {
                    throw new FormatException("Settings file: ',' or '}' expected at " + (position - 1));
                }
            }
        }

        private static void Quote(StringBuilder builder, string value)
        {
            builder.Append('"');
            foreach (var c in value)
            {
                switch (c)
                {
                    case '"':
                        builder.Append("\\\"");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    default:
                        if (c < 0x20)
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        private static string ReadString(string text, ref int position)
        {
            Expect(text, ref position, '"');
            var builder = new StringBuilder();
            while (position < text.Length)
            {
                var c = text[position++];
                if (c == '"')
                {
                    return builder.ToString();
                }
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                var escape = Peek(text, position);
                position++;
                switch (escape)
                {
                    case 'n':
                        builder.Append('\n');
                        break;
                    case 'r':
                        builder.Append('\r');
                        break;
                    case 't':
                        builder.Append('\t');
                        break;
                    case 'b':
                        builder.Append('\b');
                        break;
                    case 'f':
                        builder.Append('\f');
                        break;
                    case 'u':
                        builder.Append((char)int.Parse(text.Substring(position, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        position += 4;
                        break;
                    default:
                        builder.Append(escape);
                        break;
                }
            }
            throw new FormatException("Settings file: unterminated string");
        }

        private static string ReadBare(string text, ref int position)
        {
            var start = position;
            while (position < text.Length && text[position] != ',' && text[position] != '}' && !char.IsWhiteSpace(text[position]))
            {
                position++;
            }
            var word = text.Substring(start, position - start);
            return word == "null" ? null : word;
        }

        private static void SkipSpace(string text, ref int position)
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
            {
                position++;
            }
        }

        private static char Peek(string text, int position)
        {
            return position < text.Length ? text[position] : '\0';
        }

        private static void Expect(string text, ref int position, char expected)
        {
            if (Peek(text, position) != expected)
            {
                throw new FormatException("Settings file: '" + expected + "' expected at " + position);
            }
            position++;
        }
    }
}
