// Stands in for the markup extension parser of the Xamarin.Forms XAML loader: reads an attribute value such as
// {Binding Path, Mode=TwoWay} or {OnIdiom Phone={StaticResource A}, Tablet='10,10'} into a tree.
using System;
using System.Collections.Generic;
using System.Text;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Parses a markup extension string into a tree of MarkupNode objects by recursive descent over
    /// one shared position index. Parse calls ParseExtension, which reads '{', splits the name at
    /// its first colon into prefix and name, and reads arguments until '}'. ReadArgument makes a
    /// nested '{' a positional child node, text followed by '=' a named argument, and any other
    /// text a positional string. Malformed input throws FormatException, and Parse also rejects any
    /// text left after the closing brace.
    /// </summary>
    internal sealed class MarkupNode
    {
        public MarkupNode(string prefix, string name)
        {
            Prefix = prefix;
            Name = name;
        }

        public string Prefix { get; }

        public string Name { get; }

        // Key null: a positional argument. Value: a string or a nested MarkupNode.
        public List<KeyValuePair<string, object>> Arguments { get; } = new List<KeyValuePair<string, object>>();

        public static bool IsMarkup(string value)
        {
            return value != null && value.StartsWith("{", StringComparison.Ordinal) && !value.StartsWith("{}", StringComparison.Ordinal);
        }

        // A value written "{}..." is the literal text after the braces.
        public static string Unescape(string value)
        {
            return value != null && value.StartsWith("{}", StringComparison.Ordinal) ? value.Substring(2) : value;
        }

        public static MarkupNode Parse(string text)
        {
            int position = 0;
            MarkupNode node = ParseExtension(text, ref position);
            SkipSpaces(text, ref position);
            if (position != text.Length)
            {
                throw new FormatException($"Unexpected text after the markup extension in \"{text}\".");
            }
            return node;
        }

        private static MarkupNode ParseExtension(string text, ref int position)
        {
            Expect(text, ref position, '{');
            SkipSpaces(text, ref position);
            int start = position;
            while (position < text.Length && !char.IsWhiteSpace(text[position]) && text[position] != '}' && text[position] != ',')
            {
                position++;
            }
            string fullName = text.Substring(start, position - start);
            if (fullName.Length == 0)
            {
                throw new FormatException($"Missing markup extension name in \"{text}\".");
            }
            int colon = fullName.IndexOf(':');
            var node = colon < 0
                ? new MarkupNode(string.Empty, fullName)
                : new MarkupNode(fullName.Substring(0, colon), fullName.Substring(colon + 1));
            SkipSpaces(text, ref position);
            while (position < text.Length && text[position] != '}')
            {
                ReadArgument(text, ref position, node);
                SkipSpaces(text, ref position);
                if (position < text.Length && text[position] == ',')
                {
                    position++;
                    SkipSpaces(text, ref position);
                }
            }
            Expect(text, ref position, '}');
            return node;
        }

        private static void ReadArgument(string text, ref int position, MarkupNode node)
        {
            if (text[position] == '{')
            {
                node.Arguments.Add(new KeyValuePair<string, object>(null, ParseExtension(text, ref position)));
                return;
            }
            string first = ReadText(text, ref position, true);
            SkipSpaces(text, ref position);
            if (position < text.Length && text[position] == '=')
            {
                position++;
                SkipSpaces(text, ref position);
                object value = position < text.Length && text[position] == '{'
                    ? ParseExtension(text, ref position)
                    : (object)ReadText(text, ref position, false);
                node.Arguments.Add(new KeyValuePair<string, object>(first.Trim(), value));
                return;
            }
            node.Arguments.Add(new KeyValuePair<string, object>(null, first));
        }

        // Quoted ('...' or "...") or bare text up to ',' or '}' (or '=' for a name); '\' escapes the next character.
        private static string ReadText(string text, ref int position, bool stopAtEquals)
        {
            var result = new StringBuilder();
            if (position < text.Length && (text[position] == '\'' || text[position] == '"'))
            {
                char quote = text[position++];
                while (position < text.Length && text[position] != quote)
                {
                    if (text[position] == '\\' && position + 1 < text.Length)
                    {
                        position++;
                    }
                    result.Append(text[position++]);
                }
                Expect(text, ref position, quote);
                return result.ToString();
            }
            while (position < text.Length)
            {
                char c = text[position];
                if (c == ',' || c == '}' || (stopAtEquals && c == '='))
                {
                    break;
                }
                if (c == '\\' && position + 1 < text.Length)
                {
                    position++;
                    c = text[position];
                }
                result.Append(c);
                position++;
            }
            return result.ToString().Trim();
        }

        private static void SkipSpaces(string text, ref int position)
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
            {
                position++;
            }
        }

        private static void Expect(string text, ref int position, char c)
        {
            if (position >= text.Length || text[position] != c)
            {
                throw new FormatException($"Expected '{c}' at {position} in \"{text}\".");
            }
            position++;
        }
    }
}
