/*
 * Stores named values and evaluates expression text against them by recursive descent. Evaluate
 * builds a Parser that works from the lowest precedence (||) down through &&, comparison, + and -,
 * * / and %, unary, and primary, computing each value as it parses instead of building a tree.
 * Variables come from the dictionary, and dotted paths reach the properties and methods of
 * IBValue. GetBoolFromExpr and GetStringFromExpr wrap this for conditions and templated text. Any
 * syntax or call error is thrown as a FormatException carrying the whole text and the position.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace BehaviorTree
{
    /// <summary>
    /// Named values shared by behaviour trees and data-driven conditions, and the evaluator of the
    /// small expression language they are written in:
    ///   literals 12, 1.5, 'text', "text", true, false, null;
    ///   variable paths Avatar.Level, with method calls Agent.SelectIndoorSequence(1, 3);
    ///   operators ! - * / % + - &lt; &lt;= &gt; &gt;= == != &amp;&amp; || and parentheses.
    /// </summary>
    public class Blackboard
    {
        private readonly Dictionary<string, IBValue> vars = new Dictionary<string, IBValue>();

        public void SetVar(string name, IBValue value)
        {
            // Setting a name again overwrites it; a stored null reads back as Const.Null.
            vars[name] = value;
        }

        /// <summary>
        /// An unknown name reads as Const.Null.
        /// </summary>
        public IBValue GetVar(string name)
        {
            IBValue value;
            return vars.TryGetValue(name, out value) && value != null ? value : Const.Null;
        }

        public IBValue Evaluate(string expr)
        {
            var parser = new Parser(this, expr);
            // The parser is used once per call and holds only its position in the text.
            IBValue value = parser.ParseOr();
            // Trailing text is an error. Example: "1 2" parses 1, then throws at the 2.
            parser.ExpectEnd();
            return value;
        }

        /// <summary>
        /// Answers Const.True or Const.False; an empty expression is true.
        /// </summary>
        public BooleanValue GetBoolFromExpr(string expr)
        {
            if (string.IsNullOrEmpty(expr))
                return Const.True;
            return ToBool(Evaluate(expr)) ? Const.True : Const.False;
        }

        /// <summary>
        /// Fills the text's braces: {0}, {1} ... take the arguments (a missing or null one gives
        /// empty text), any other {expression} is evaluated against this blackboard. {{ and }} give
        /// literal braces.
        /// </summary>
        public string GetStringFromExpr(string text, params string[] args)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];
                // A doubled brace becomes one literal brace. A lone '}' falls through with close =
                // -1 and is copied as it is.
                if ((c == '{' || c == '}') && i + 1 < text.Length && text[i + 1] == c)
                {
                    sb.Append(c);
                    ++i;
                    continue;
                }
                // A '{' with no closing '}' after it is copied literally.
                int close = c == '{' ? text.IndexOf('}', i + 1) : -1;
                if (close < 0)
                {
                    sb.Append(c);
                    continue;
                }

                string inner = text.Substring(i + 1, close - i - 1).Trim();
                int index;
                // NumberStyles.None accepts only plain digits, so "{1+1}" or "{-1}" goes to the
                // evaluator instead; "{1+1}" gives 2.
                if (int.TryParse(inner, NumberStyles.None, CultureInfo.InvariantCulture, out index))
                {
                    if (args != null && index < args.Length && args[index] != null)
                        sb.Append(args[index]);
                }
                else
                {
                    sb.Append(Evaluate(inner).ToString());
                }
                // Scanning resumes after the closing brace.
                i = close;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Examples: 0, 0.0 and '' are false; any other value is true unless it is Const.Null or
        /// null.
        /// </summary>
        internal static bool ToBool(IBValue value)
        {
            if (value is BooleanValue)
                return ((BooleanValue)value).Value;
            if (value is IntValue)
                return ((IntValue)value).Value != 0;
            if (value is FloatValue)
                return ((FloatValue)value).Value != 0f;
            if (value is StringValue)
                return !string.IsNullOrEmpty(((StringValue)value).Value);
            return value != null && value != Const.Null;
        }

        private static bool IsNumber(IBValue value)
        {
            return value is IntValue || value is FloatValue;
        }

        /// <summary>
        /// Other values go through their text. '2.5' gives 2.5, and text that doesn't parse gives 0
        /// because TryParse leaves its output at 0.
        /// </summary>
        private static double ToNumber(IBValue value)
        {
            if (value is IntValue)
                return ((IntValue)value).Value;
            if (value is FloatValue)
                return ((FloatValue)value).Value;
            if (value is BooleanValue)
                return ((BooleanValue)value).Value ? 1 : 0;
            double parsed;
            double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out parsed);
            return parsed;
        }

        private static BooleanValue Bool(bool value)
        {
            return value ? Const.True : Const.False;
        }

        private class Parser
        {
            private readonly Blackboard blackboard;
            private readonly string text;
            /// <summary>
            /// Only moves forward; error messages report it.
            /// </summary>
            private int pos;

            public Parser(Blackboard blackboard, string text)
            {
                this.blackboard = blackboard;
                this.text = text;
            }

            public void ExpectEnd()
            {
                SkipSpaces();
                if (pos < text.Length)
                    throw Error("unexpected '" + text[pos] + "'");
            }

            public IBValue ParseOr()
            {
                IBValue left = ParseAnd();
                while (Accept("||"))
                {
                    IBValue right = ParseAnd();
                    // Both sides are evaluated before they are combined, so there is no
                    // short-circuit: a method call on the right always runs and its errors still
                    // throw. The same holds for &&.
                    left = Bool(ToBool(left) || ToBool(right));
                }
                return left;
            }

            private IBValue ParseAnd()
            {
                IBValue left = ParseCompare();
                while (Accept("&&"))
                {
                    IBValue right = ParseCompare();
                    left = Bool(ToBool(left) && ToBool(right));
                }
                return left;
            }

            private IBValue ParseCompare()
            {
                IBValue left = ParseAdd();
                // Two-character operators are tried first. Only one comparison is parsed per
                // level, so "a < b < c" throws at the second '<' unless it is parenthesised.
                string[] ops = { "==", "!=", "<=", ">=", "<", ">" };
                foreach (string op in ops)
                {
                    if (Accept(op))
                        return Compare(op, left, ParseAdd());
                }
                return left;
            }

            private static IBValue Compare(string op, IBValue left, IBValue right)
            {
                if (op == "==" || op == "!=")
                {
                    bool equal;
                    // Numbers win. Example: 1 == '1' compares 1.0 with 1.0 and is true, and true
                    // == 1 is true as well, because true counts as 1.
                    if (IsNumber(left) || IsNumber(right))
                        equal = ToNumber(left) == ToNumber(right);
                    else if (left is BooleanValue || right is BooleanValue)
                        equal = ToBool(left) == ToBool(right);
                    else if (left == Const.Null || right == Const.Null)
                        equal = left == right;
                    else
                        equal = left.ToString() == right.ToString();
                    return Bool(op == "==" ? equal : !equal);
                }

                // Without a number on either side the order is ordinal on text, so '10' < '9' is
                // true.
                int order = IsNumber(left) || IsNumber(right)
                    ? ToNumber(left).CompareTo(ToNumber(right))
                    : string.CompareOrdinal(left.ToString(), right.ToString());
                switch (op)
                {
                case "<": return Bool(order < 0);
                case "<=": return Bool(order <= 0);
                case ">": return Bool(order > 0);
                default: return Bool(order >= 0);
                }
            }

            private IBValue ParseAdd()
            {
                IBValue left = ParseMul();
                while (true)
                {
                    if (Accept("+"))
                    {
                        IBValue right = ParseMul();
                        // Text on either side makes + concatenate, left to right. Example: 1 + 2 +
                        // 'a' gives "3a", but 'a' + 1 + 2 gives "a12".
                        if (left is StringValue || right is StringValue)
                            left = new StringValue(left.ToString() + right.ToString());
                        else
                            left = Arithmetic('+', left, right);
                    }
                    else if (Accept("-"))
                        left = Arithmetic('-', left, ParseMul());
                    else
                        return left;
                }
            }

            private IBValue ParseMul()
            {
                IBValue left = ParseUnary();
                while (true)
                {
                    if (Accept("*"))
                        left = Arithmetic('*', left, ParseUnary());
                    else if (Accept("/"))
                        left = Arithmetic('/', left, ParseUnary());
                    else if (Accept("%"))
                        left = Arithmetic('%', left, ParseUnary());
                    else
                        return left;
                }
            }

            /// <summary>
            /// Two ints give an int (integer division), anything else a float.
            /// </summary>
            private static IBValue Arithmetic(char op, IBValue left, IBValue right)
            {
                // Example: 7 / 2 gives 3, while 7 / 2.0 gives 3.5. Dividing ints by zero throws
                // DivideByZeroException; the float path gives infinity or NaN.
                if (left is IntValue && right is IntValue)
                {
                    int a = ((IntValue)left).Value, b = ((IntValue)right).Value;
                    switch (op)
                    {
                    case '+': return new IntValue(a + b);
                    case '-': return new IntValue(a - b);
                    case '*': return new IntValue(a * b);
                    case '/': return new IntValue(a / b);
                    default: return new IntValue(a % b);
                    }
                }
                double x = ToNumber(left), y = ToNumber(right);
                switch (op)
                {
                case '+': return new FloatValue((float)(x + y));
                case '-': return new FloatValue((float)(x - y));
                case '*': return new FloatValue((float)(x * y));
                case '/': return new FloatValue((float)(x / y));
                default: return new FloatValue((float)(x % y));
                }
            }

            private IBValue ParseUnary()
            {
                // Unary operators bind tightest, so !a == b means (!a) == b.
                if (Accept("!"))
                    return Bool(!ToBool(ParseUnary()));
                if (Accept("-"))
                {
                    IBValue value = ParseUnary();
                    if (value is IntValue)
                        return new IntValue(-((IntValue)value).Value);
                    // Negating anything but an int gives a float; for example, -'3' gives -3.0.
                    return new FloatValue((float)-ToNumber(value));
                }
                return ParsePrimary();
            }

            private IBValue ParsePrimary()
            {
                SkipSpaces();
                if (pos >= text.Length)
                    throw Error("unexpected end");

                char c = text[pos];
                if (Accept("("))
                {
                    IBValue inner = ParseOr();
                    Expect(")");
                    return inner;
                }
                if (c == '\'' || c == '"')
                {
                    // There are no escapes. A string ends at the next quote of the same kind, so a
                    // quote inside it needs the other kind.
                    int end = text.IndexOf(c, pos + 1);
                    if (end < 0)
                        throw Error("unterminated string");
                    string s = text.Substring(pos + 1, end - pos - 1);
                    pos = end + 1;
                    return new StringValue(s);
                }
                if (char.IsDigit(c) || c == '.')
                {
                    int start = pos;
                    // Examples: ".5" gives 0.5, while "1.2.3" makes float.Parse throw a
                    // FormatException. There are no exponents or signs here; a minus comes from
                    // ParseUnary.
                    while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.'))
                        ++pos;
                    string number = text.Substring(start, pos - start);
                    if (number.IndexOf('.') >= 0)
                        return new FloatValue(float.Parse(number, CultureInfo.InvariantCulture));
                    // An int literal above int.MaxValue makes int.Parse throw an
                    // OverflowException.
                    return new IntValue(int.Parse(number, CultureInfo.InvariantCulture));
                }

                string name = ReadIdentifier();
                switch (name)
                {
                // Keywords are case-sensitive, so "True" is looked up as a variable.
                case "true": return Const.True;
                case "false": return Const.False;
                case "null": return Const.Null;
                }

                // An unknown root name is Const.Null, and the member steps below are then asked of
                // Const.Null.
                IBValue value = blackboard.GetVar(name);
                while (Accept("."))
                {
                    string member = ReadIdentifier();
                    if (Accept("("))
                    {
                        var parameters = new List<IBValue>();
                        if (!Accept(")"))
                        {
                            // Each argument is a full expression, so arguments may contain
                            // operators and nested calls.
                            do
                            {
                                parameters.Add(ParseOr());
                            } while (Accept(","));
                            Expect(")");
                        }
                        IBValue returnVal = Const.Null;
                        // The method writes its result into returnVal, which starts as Const.Null;
                        // any result other than Success throws with the member name.
                        MethodResult result = value.CallMethod(blackboard, member, ref returnVal, parameters.ToArray());
                        if (result != MethodResult.Success)
                            throw Error(member + ": " + result);
                        value = returnVal ?? Const.Null;
                    }
                    else
                    {
                        // A missing property yields Const.Null, so a chain such as A.B.C goes on
                        // instead of failing.
                        value = value.GetProperty(member) ?? Const.Null;
                    }
                }
                return value;
            }

            private string ReadIdentifier()
            {
                SkipSpaces();
                int start = pos;
                // Names hold letters, digits and underscores; a name starting with a digit is read
                // as a number before this is reached.
                while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_'))
                    ++pos;
                if (start == pos)
                    throw Error("name expected");
                return text.Substring(start, pos - start);
            }

            private bool Accept(string token)
            {
                SkipSpaces();
                // Near the end of the text the compared span is shorter than the token, which
                // counts as no match.
                if (string.CompareOrdinal(text, pos, token, 0, token.Length) != 0)
                    return false;
                // "<" must not take the first half of "<=", nor "!" of "!="
                if (token.Length == 1 && pos + 1 < text.Length && "<>!=".IndexOf(token[0]) >= 0 && text[pos + 1] == '=')
                    return false;
                pos += token.Length;
                return true;
            }

            private void Expect(string token)
            {
                if (!Accept(token))
                    throw Error("'" + token + "' expected");
            }

            private void SkipSpaces()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                    ++pos;
            }

            private System.FormatException Error(string message)
            {
                return new System.FormatException("Blackboard expression \"" + text + "\" at " + pos + ": " + message);
            }
        }
    }
}
