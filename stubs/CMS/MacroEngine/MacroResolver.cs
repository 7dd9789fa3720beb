// Part of the stand-in for the CMS host (stubs/): the macro engine, reduced to named sources, their
// fields, literals and registered methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using CMS.DataEngine;

namespace CMS.MacroEngine
{
    /// <summary>
    /// A method that macros can call by name.
    /// </summary>
    public class MacroMethod
    {
        public MacroMethod(string name, Func<object[], object> method)
        {
            Name = name;
            Method = method;
        }

        public string Name { get; }

        public Func<object[], object> Method { get; }
    }


    public static class MacroMethods
    {
        private static readonly Dictionary<string, MacroMethod> methods = new Dictionary<string, MacroMethod>(StringComparer.OrdinalIgnoreCase);


        public static void RegisterMethod(MacroMethod method)
        {
            methods[method.Name] = method;
        }


        internal static MacroMethod GetMethod(string name)
        {
            MacroMethod method;
            return methods.TryGetValue(name, out method) ? method : null;
        }
    }


    /// <summary>
    /// Resolves {% expression %} macros in a text. An expression is a literal ("x", 12, 1.5, true), a
    /// named source (DataValue), a field of one (CurrentObject.SKUName), or a registered method whose
    /// arguments are such expressions. An unknown name gives empty text; a list gives its items, one
    /// per line.
    /// </summary>
    public class MacroResolver
    {
        private static readonly Regex Macro = new Regex(@"\{%(.*?)%\}", RegexOptions.Singleline);
        private static readonly Regex Token = new Regex(@"\G\s*(""(?:[^""\\]|\\.)*""|'(?:[^'\\]|\\.)*'|-?\d+(?:\.\d+)?|[A-Za-z_][\w.]*|[(),])");

        private readonly Dictionary<string, object> sources = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);


        /// <summary>
        /// Each call gives a resolver with no named sources, so only names set through
        /// SetNamedSourceData resolve; the real one is a child of the global resolver and also
        /// knows its sources, such as CurrentUser.
        /// </summary>
        public static MacroResolver GetInstance()
        {
            return new MacroResolver();
        }


        public void SetNamedSourceData(string name, object value)
        {
            sources[name] = value;
        }


        public string ResolveMacros(string text)
        {
            return Macro.Replace(text ?? string.Empty, m => ToText(Evaluate(m.Groups[1].Value)));
        }


        private object Evaluate(string expression)
        {
            List<Match> matches = Token.Matches(expression).Cast<Match>().ToList();
            List<string> tokens = matches.Select(m => m.Groups[1].Value).ToList();
            int position = 0;
            object value = Evaluate(tokens, ref position);
            if (position != tokens.Count || expression.Substring(matches.Select(m => m.Index + m.Length).LastOrDefault()).Trim().Length > 0)
            {
                throw new FormatException(string.Format("Macro expression '{0}' is not valid.", expression));
            }
            return value;
        }


        private object Evaluate(List<string> tokens, ref int position)
        {
            string token = position < tokens.Count ? tokens[position++] : ")";
            char first = token[0];
            if (first == '"' || first == '\'')
            {
                return Regex.Unescape(token.Substring(1, token.Length - 2));
            }
            if (char.IsDigit(first) || first == '-')
            {
                return token.Contains(".") ? (object)decimal.Parse(token, CultureInfo.InvariantCulture) : int.Parse(token, CultureInfo.InvariantCulture);
            }
            if (!char.IsLetter(first) && first != '_')
            {
                throw new FormatException(string.Format("Unexpected '{0}' in a macro.", token));
            }
            bool flag;
            if (bool.TryParse(token, out flag))
            {
                return flag;
            }

            if (position < tokens.Count && tokens[position] == "(")
            {
                position++;
                var arguments = new List<object>();
                while (tokens.ElementAtOrDefault(position) != ")")
                {
                    arguments.Add(Evaluate(tokens, ref position));
                    if (tokens.ElementAtOrDefault(position) == ",")
                    {
                        position++;
                    }
                }
                position++;
                MacroMethod method = MacroMethods.GetMethod(token);
                return method == null ? null : method.Method(arguments.ToArray());
            }

            string[] path = token.Split('.');
            object value;
            sources.TryGetValue(path[0], out value);
            foreach (string field in path.Skip(1))
            {
                BaseInfo info = value as BaseInfo;
                value = info == null ? null : info.GetValue(field);
            }
            return value;
        }


        private static string ToText(object value)
        {
            if (value is IEnumerable && !(value is string))
            {
                return string.Join("\n", ((IEnumerable)value).Cast<object>().Select(ToText));
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
