// Part of the WMI stand-in (see Management.cs): the WQL the programs send. SELECT * or a list of properties FROM a
// class, WHERE with =, <>, !=, <, >, <=, >=, LIKE ('%' any run, '_' one character), IS [NOT] NULL, AND, OR, NOT and
// parentheses over quoted strings (backslash escapes), numbers and TRUE/FALSE. Names and strings compare without case.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    internal class Wql
    {
        private readonly List<string> _tokens = new List<string>();
        private int _next;
        private readonly List<string> _select = new List<string>();
        private string _class;
        private Func<ManagementBaseObject, bool> _where = o => true;

        public static Wql Parse(string query)
        {
            var wql = new Wql();
            wql.Tokenize(query);
            wql.Expect("SELECT");
            do
            {
                wql._select.Add(wql.Take());
            }
            while (wql.Accept(","));
            wql.Expect("FROM");
            wql._class = wql.Take();
            if (wql.Accept("WHERE"))
                wql._where = wql.Or();
            if (wql._next < wql._tokens.Count)
                throw Invalid(query);
            return wql;
        }

        public IEnumerable<ManagementObject> Run(Machine.Namespace ns)
        {
            foreach (ManagementObject instance in ns.Instances(_class))
            {
                if (!_where(instance))
                    continue;
                if (_select.Contains("*"))
                {
                    yield return instance;
                    continue;
                }
                var part = new ManagementObject(instance.ClassName) { Related = instance.Related, Method = instance.Method, Parameters = instance.Parameters };
                foreach (PropertyData property in instance.Properties)
                    if (_select.Any(name => string.Equals(name, property.Name, StringComparison.OrdinalIgnoreCase)))
                        part[property.Name] = property.Value;
                if (part.Properties.Count < _select.Count)
                    throw Invalid(string.Join(",", _select));
                yield return part;
            }
        }

        private static ManagementException Invalid(string text)
        {
            return new ManagementException("Invalid query: " + text);
        }

        private void Tokenize(string query)
        {
            int i = 0;
            while (i < query.Length)
            {
                char c = query[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '\'' || c == '"')
                {
                    var text = new StringBuilder("'");
                    for (i++; i < query.Length && query[i] != c; i++)
                        text.Append(query[i] == '\\' && i + 1 < query.Length ? query[++i] : query[i]);
                    if (i++ >= query.Length)
                        throw Invalid(query);
                    _tokens.Add(text.ToString());
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '-')
                {
                    int start = i;
                    while (i < query.Length && (char.IsLetterOrDigit(query[i]) || query[i] == '_' || query[i] == '.' || query[i] == '-'))
                        i++;
                    _tokens.Add(query.Substring(start, i - start));
                }
                else
                {
                    string two = i + 1 < query.Length ? query.Substring(i, 2) : null;
                    bool pair = two == "<>" || two == "!=" || two == "<=" || two == ">=";
                    _tokens.Add(pair ? two : c.ToString());
                    i += pair ? 2 : 1;
                }
            }
        }

        private string Take()
        {
            if (_next >= _tokens.Count)
                throw Invalid(string.Join(" ", _tokens));
            return _tokens[_next++];
        }

        private bool Accept(string token)
        {
            if (_next < _tokens.Count && string.Equals(_tokens[_next], token, StringComparison.OrdinalIgnoreCase))
            {
                _next++;
                return true;
            }
            return false;
        }

        private void Expect(string token)
        {
            if (!Accept(token))
                throw Invalid(string.Join(" ", _tokens));
        }

        private Func<ManagementBaseObject, bool> Or()
        {
            var left = And();
            while (Accept("OR"))
            {
                var l = left;
                var r = And();
                left = o => l(o) || r(o);
            }
            return left;
        }

        private Func<ManagementBaseObject, bool> And()
        {
            var left = Not();
            while (Accept("AND"))
            {
                var l = left;
                var r = Not();
                left = o => l(o) && r(o);
            }
            return left;
        }

        private Func<ManagementBaseObject, bool> Not()
        {
            if (Accept("NOT"))
            {
                var inner = Not();
                return o => !inner(o);
            }
            if (Accept("("))
            {
                var inner = Or();
                Expect(")");
                return inner;
            }
            string name = Take();
            if (Accept("IS"))
            {
                bool not = Accept("NOT");
                Expect("NULL");
                return o => (Property(o, name) == null) != not;
            }
            string op = Take().ToUpperInvariant();
            object constant = Constant(Take());
            if (op == "LIKE")
            {
                var pattern = new Regex("^" + Regex.Escape(Convert.ToString(constant)).Replace("%", ".*").Replace("_", ".") + "$",
                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return o => Property(o, name) != null && pattern.IsMatch(Convert.ToString(Property(o, name), CultureInfo.InvariantCulture));
            }
            Func<int, bool> test;
            switch (op)
            {
                case "=": test = c => c == 0; break;
                case "<>": case "!=": test = c => c != 0; break;
                case "<": test = c => c < 0; break;
                case ">": test = c => c > 0; break;
                case "<=": test = c => c <= 0; break;
                case ">=": test = c => c >= 0; break;
                default: throw Invalid(op);
            }
            return o =>
            {
                object value = Property(o, name);
                return value != null && constant != null && test(Compare(value, constant));
            };
        }

        private static object Property(ManagementBaseObject o, string name)
        {
            PropertyData property = o.Properties.Find(name);
            if (property == null)
                throw Invalid(name);
            return property.Value;
        }

        private static object Constant(string token)
        {
            if (token.StartsWith("'"))
                return token.Substring(1);
            if (string.Equals(token, "TRUE", StringComparison.OrdinalIgnoreCase))
                return true;
            if (string.Equals(token, "FALSE", StringComparison.OrdinalIgnoreCase))
                return false;
            if (string.Equals(token, "NULL", StringComparison.OrdinalIgnoreCase))
                return null;
            decimal number;
            if (decimal.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number;
            throw Invalid(token);
        }

        /// <summary>A property against a constant: as booleans, as numbers when both read as numbers, else as text.</summary>
        private static int Compare(object value, object constant)
        {
            if (value is bool || constant is bool)
            {
                bool a, b;
                if (bool.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out a) && bool.TryParse(Convert.ToString(constant, CultureInfo.InvariantCulture), out b))
                    return a.CompareTo(b);
            }
            decimal x, y;
            if (!(value is string && constant is string)
                && decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && decimal.TryParse(Convert.ToString(constant, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                return x.CompareTo(y);
            return string.Compare(Convert.ToString(value, CultureInfo.InvariantCulture), Convert.ToString(constant, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }
    }
}
