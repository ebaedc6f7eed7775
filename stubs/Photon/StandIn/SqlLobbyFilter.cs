// Part of the Photon stand-in: evaluates a SQL-lobby matchmaking filter such as "(C0 > 10 AND C0 < 90)".
// It reads a room's lobby properties. Supports AND, OR, NOT, parentheses, = == != <> < <= > >=, numbers, 'strings'
// and property names. A property the room does not list for the lobby is NULL, and any comparison with NULL is false,
// as in SQL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace PhotonStandIn
{
    internal sealed class SqlLobbyFilter
    {
        private enum Kind
        {
            Name,
            Number,
            Text,
            Op,
            Open,
            Close,
            End
        }

        private struct Token
        {
            public Kind Kind;
            public string Text;
            public double Number;
        }

        private readonly List<Token> tokens;
        private int pos;
        private Func<string, object> lookup;

        private SqlLobbyFilter(List<Token> tokens)
        {
            this.tokens = tokens;
        }

        // Throws FormatException when the filter is not understood.
        public static SqlLobbyFilter Parse(string filter)
        {
            SqlLobbyFilter parsed = new SqlLobbyFilter(Tokenize(filter));
            parsed.lookup = name => null;
            parsed.pos = 0;
            parsed.Or();
            if (parsed.Peek.Kind != Kind.End)
            {
                throw new FormatException("Unexpected '" + parsed.Peek.Text + "' in lobby filter: " + filter);
            }
            return parsed;
        }

        public bool Matches(Func<string, object> property)
        {
            lookup = property;
            pos = 0;
            return Or();
        }

        private Token Peek
        {
            get { return tokens[pos]; }
        }

        private bool IsWord(string word)
        {
            return Peek.Kind == Kind.Name && string.Equals(Peek.Text, word, StringComparison.OrdinalIgnoreCase);
        }

        private bool Or()
        {
            bool result = And();
            while (IsWord("OR"))
            {
                pos++;
                bool right = And();
                result = result || right;
            }
            return result;
        }

        private bool And()
        {
            bool result = Not();
            while (IsWord("AND"))
            {
                pos++;
                bool right = Not();
                result = result && right;
            }
            return result;
        }

        private bool Not()
        {
            if (IsWord("NOT"))
            {
                pos++;
                // A comparison with a missing property is false here, so NOT turns it true; in SQL
                // that comparison gives NULL, NOT keeps it NULL, and the room would not match.
                return !Not();
            }
            if (Peek.Kind == Kind.Open)
            {
                pos++;
                bool inner = Or();
                Expect(Kind.Close);
                return inner;
            }
            object left = Operand();
            if (Peek.Kind != Kind.Op)
            {
                throw new FormatException("Comparison expected in lobby filter, found '" + Peek.Text + "'.");
            }
            string op = Peek.Text;
            pos++;
            object right = Operand();
            return Compare(left, op, right);
        }

        private void Expect(Kind kind)
        {
            if (Peek.Kind != kind)
            {
                throw new FormatException(kind + " expected in lobby filter, found '" + Peek.Text + "'.");
            }
            pos++;
        }

        private object Operand()
        {
            Token t = Peek;
            switch (t.Kind)
            {
                case Kind.Number:
                    pos++;
                    return t.Number;
                case Kind.Text:
                    pos++;
                    return t.Text;
                case Kind.Name:
                    if (IsWord("AND") || IsWord("OR") || IsWord("NOT"))
                    {
                        break;
                    }
                    pos++;
                    return lookup(t.Text);
            }
            throw new FormatException("Value expected in lobby filter, found '" + t.Text + "'.");
        }

        private static bool Compare(object left, string op, object right)
        {
            if (left == null || right == null)
            {
                return false;
            }
            int order;
            double a;
            double b;
            if (TryNumber(left, out a) && TryNumber(right, out b))
            {
                order = a.CompareTo(b);
            }
            else
            {
                order = string.CompareOrdinal(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture));
            }
            switch (op)
            {
                case "=":
                case "==":
                    return order == 0;
                case "!=":
                case "<>":
                    return order != 0;
                case "<":
                    return order < 0;
                case "<=":
                    return order <= 0;
                case ">":
                    return order > 0;
                case ">=":
                    return order >= 0;
            }
            return false;
        }

        private static bool TryNumber(object value, out double number)
        {
            switch (value)
            {
                case double d:
                    number = d;
                    return true;
                case float f:
                    number = f;
                    return true;
                case int i:
                    number = i;
                    return true;
                case long l:
                    number = l;
                    return true;
                case short s:
                    number = s;
                    return true;
                case byte by:
                    number = by;
                    return true;
                case string text:
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            }
            number = 0;
            return false;
        }

        private static List<Token> Tokenize(string filter)
        {
            List<Token> list = new List<Token>();
            int i = 0;
            while (i < filter.Length)
            {
                char c = filter[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (c == '(' || c == ')')
                {
                    list.Add(new Token { Kind = c == '(' ? Kind.Open : Kind.Close, Text = c.ToString() });
                    i++;
                    continue;
                }
                bool valueExpected = list.Count == 0 || list[list.Count - 1].Kind == Kind.Op || list[list.Count - 1].Kind == Kind.Open;
                if (char.IsDigit(c) || c == '.' || (c == '-' && valueExpected && i + 1 < filter.Length && (char.IsDigit(filter[i + 1]) || filter[i + 1] == '.')))
                {
                    int start = i;
                    i++;
                    while (i < filter.Length && (char.IsDigit(filter[i]) || filter[i] == '.'))
                    {
                        i++;
                    }
                    string text = filter.Substring(start, i - start);
                    double number;
                    if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        throw new FormatException("Bad number '" + text + "' in lobby filter.");
                    }
                    list.Add(new Token { Kind = Kind.Number, Text = text, Number = number });
                    continue;
                }
                if (c == '\'')
                {
                    StringBuilder sb = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= filter.Length)
                        {
                            throw new FormatException("Unterminated string in lobby filter.");
                        }
                        if (filter[i] == '\'')
                        {
                            if (i + 1 < filter.Length && filter[i + 1] == '\'')
                            {
                                sb.Append('\'');
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        sb.Append(filter[i]);
                        i++;
                    }
                    list.Add(new Token { Kind = Kind.Text, Text = sb.ToString() });
                    continue;
                }
                if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < filter.Length && (char.IsLetterOrDigit(filter[i]) || filter[i] == '_'))
                    {
                        i++;
                    }
                    list.Add(new Token { Kind = Kind.Name, Text = filter.Substring(start, i - start) });
                    continue;
                }
                if ("=!<>".IndexOf(c) >= 0)
                {
                    string two = i + 1 < filter.Length ? filter.Substring(i, 2) : null;
                    if (two == "==" || two == "!=" || two == "<>" || two == "<=" || two == ">=")
                    {
                        list.Add(new Token { Kind = Kind.Op, Text = two });
                        i += 2;
                        continue;
                    }
                    if (c != '!')
                    {
                        list.Add(new Token { Kind = Kind.Op, Text = c.ToString() });
                        i++;
                        continue;
                    }
                }
                throw new FormatException("Unexpected character '" + c + "' in lobby filter.");
            }
            list.Add(new Token { Kind = Kind.End, Text = "end of filter" });
            return list;
        }
    }
}
