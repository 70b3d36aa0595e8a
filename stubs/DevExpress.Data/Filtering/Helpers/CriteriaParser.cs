// Stand-in for the DevExpress data library (DevExpress.Data.Filtering.Helpers): reads filter text into a criteria tree.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>
    /// Recursive descent parser for the text that CriteriaFormatter prints. Keywords are not case
    /// sensitive; '?' takes the next of the given parameters. Empty text gives null.
    /// </summary>
    public class CriteriaParser
    {
        private readonly string _text;
        private readonly object[] _parameters;
        private int _position;
        private int _parameterIndex;

        private CriteriaParser(string text, object[] parameters)
        {
            _text = text;
            _parameters = parameters ?? new object[0];
        }

        public static CriteriaOperator Parse(string text, params object[] parameters)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            var parser = new CriteriaParser(text, parameters);
            var result = parser.ParseOr();
            parser.SkipSpaces();
            if (parser._position < text.Length)
            {
                throw parser.Error("unexpected text");
            }
            return result;
        }

        private FormatException Error(string message)
        {
            // This stub throws FormatException, unlike DevExpress, which throws
            // CriteriaParserException for text it cannot read.
            return new FormatException(string.Format(CultureInfo.InvariantCulture, "Criteria '{0}': {1} at position {2}.", _text, message, _position));
        }

        private void SkipSpaces()
        {
            while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
            {
                _position++;
            }
        }

        private bool TrySymbol(string symbol)
        {
            SkipSpaces();
            if (string.CompareOrdinal(_text, _position, symbol, 0, symbol.Length) == 0)
            {
                _position += symbol.Length;
                return true;
            }
            return false;
        }

        private void Expect(string symbol)
        {
            if (!TrySymbol(symbol))
            {
                throw Error("'" + symbol + "' expected");
            }
        }

        private string PeekWord()
        {
            SkipSpaces();
            int end = _position;
            while (end < _text.Length && (char.IsLetterOrDigit(_text[end]) || _text[end] == '_'))
            {
                end++;
            }
            if (end == _position || char.IsDigit(_text[_position]))
            {
                return string.Empty;
            }
            return _text.Substring(_position, end - _position);
        }

        private bool TryKeyword(string keyword)
        {
            var word = PeekWord();
            if (string.Equals(word, keyword, StringComparison.OrdinalIgnoreCase))
            {
                _position += word.Length;
                return true;
            }
            return false;
        }

        private CriteriaOperator ParseOr()
        {
            var left = ParseAnd();
            var operands = new List<CriteriaOperator> { left };
            while (TryKeyword("Or") || TrySymbol("||"))
            {
                operands.Add(ParseAnd());
            }
            return operands.Count == 1 ? left : new GroupOperator(GroupOperatorType.Or, operands);
        }

        private CriteriaOperator ParseAnd()
        {
            var left = ParseNot();
            var operands = new List<CriteriaOperator> { left };
            while (TryKeyword("And") || TrySymbol("&&"))
            {
                operands.Add(ParseNot());
            }
            return operands.Count == 1 ? left : new GroupOperator(GroupOperatorType.And, operands);
        }

        private CriteriaOperator ParseNot()
        {
            if (TryKeyword("Not"))
            {
                return new UnaryOperator(UnaryOperatorType.Not, ParseNot());
            }
            SkipSpaces();
            if (_position + 1 < _text.Length && _text[_position] == '!' && _text[_position + 1] != '=')
            {
                _position++;
                return new UnaryOperator(UnaryOperatorType.Not, ParseNot());
            }
            return ParseComparison();
        }

        private CriteriaOperator ParseComparison()
        {
            var left = ParseAdditive();
            var negate = false;
            var start = _position;
            if (TryKeyword("Not"))
            {
                negate = true;
            }

            CriteriaOperator result = null;
            if (TryKeyword("In"))
            {
                Expect("(");
                var operands = new List<CriteriaOperator>();
                if (!TrySymbol(")"))
                {
                    do
                    {
                        operands.Add(ParseOr());
                    }
                    while (TrySymbol(","));
                    Expect(")");
                }
                result = new InOperator(left, operands);
            }
            else if (TryKeyword("Between"))
            {
                Expect("(");
                var begin = ParseOr();
                Expect(",");
                var end = ParseOr();
                Expect(")");
                result = new BetweenOperator(left, begin, end);
            }
            else if (TryKeyword("Like"))
            {
                result = new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.Like);
            }
            else if (negate)
            {
                _position = start;
                return left;
            }

            if (result != null)
            {
                return negate ? new UnaryOperator(UnaryOperatorType.Not, result) : result;
            }

            if (TryKeyword("Is"))
            {
                var isNot = TryKeyword("Not");
                if (!TryKeyword("Null"))
                {
                    throw Error("'Null' expected");
                }
                var isNull = new UnaryOperator(UnaryOperatorType.IsNull, left);
                return isNot ? (CriteriaOperator)new UnaryOperator(UnaryOperatorType.Not, isNull) : isNull;
            }

            BinaryOperatorType type;
            if (TrySymbol("<>") || TrySymbol("!="))
            {
                type = BinaryOperatorType.NotEqual;
            }
            else if (TrySymbol("<="))
            {
                type = BinaryOperatorType.LessOrEqual;
            }
            else if (TrySymbol(">="))
            {
                type = BinaryOperatorType.GreaterOrEqual;
            }
            else if (TrySymbol("=="))
            {
                type = BinaryOperatorType.Equal;
            }
            else if (TrySymbol("="))
            {
                type = BinaryOperatorType.Equal;
            }
            else if (TrySymbol("<"))
            {
                type = BinaryOperatorType.Less;
            }
            else if (TrySymbol(">"))
            {
                type = BinaryOperatorType.Greater;
            }
            else
            {
                return left;
            }
            return new BinaryOperator(left, ParseAdditive(), type);
        }

        private CriteriaOperator ParseAdditive()
        {
            var left = ParseMultiplicative();
            while (true)
            {
                SkipSpaces();
                if (_position >= _text.Length)
                {
                    return left;
                }
                var symbol = _text[_position];
                var next = _position + 1 < _text.Length ? _text[_position + 1] : '\0';
                BinaryOperatorType type;
                if (symbol == '+')
                {
                    type = BinaryOperatorType.Plus;
                }
                else if (symbol == '-')
                {
                    type = BinaryOperatorType.Minus;
                }
                else if (symbol == '&' && next != '&')
                {
                    type = BinaryOperatorType.BitwiseAnd;
                }
                else if (symbol == '|' && next != '|')
                {
                    type = BinaryOperatorType.BitwiseOr;
                }
                else if (symbol == '^')
                {
                    type = BinaryOperatorType.BitwiseXor;
                }
                else
                {
                    return left;
                }
                _position++;
                left = new BinaryOperator(left, ParseMultiplicative(), type);
            }
        }

        private CriteriaOperator ParseMultiplicative()
        {
            var left = ParseUnary();
            while (true)
            {
                BinaryOperatorType type;
                if (TrySymbol("*"))
                {
                    type = BinaryOperatorType.Multiply;
                }
                else if (TrySymbol("/"))
                {
                    type = BinaryOperatorType.Divide;
                }
                else if (TrySymbol("%"))
                {
                    type = BinaryOperatorType.Modulo;
                }
                else
                {
                    return left;
                }
                left = new BinaryOperator(left, ParseUnary(), type);
            }
        }

        private CriteriaOperator ParseUnary()
        {
            SkipSpaces();
            if (_position < _text.Length)
            {
                var symbol = _text[_position];
                var next = _position + 1 < _text.Length ? _text[_position + 1] : '\0';
                if (symbol == '-' && !char.IsDigit(next))
                {
                    _position++;
                    return new UnaryOperator(UnaryOperatorType.Minus, ParseUnary());
                }
                if (symbol == '+' && !char.IsDigit(next))
                {
                    _position++;
                    return new UnaryOperator(UnaryOperatorType.Plus, ParseUnary());
                }
                if (symbol == '~')
                {
                    _position++;
                    return new UnaryOperator(UnaryOperatorType.BitwiseNot, ParseUnary());
                }
            }
            return ParsePrimary();
        }

        private CriteriaOperator ParsePrimary()
        {
            SkipSpaces();
            if (_position >= _text.Length)
            {
                throw Error("operand expected");
            }

            var symbol = _text[_position];
            if (symbol == '(')
            {
                _position++;
                var inner = ParseOr();
                Expect(")");
                return inner;
            }
            if (symbol == '[')
            {
                return ParsePropertyOrAggregate();
            }
            if (symbol == '\'')
            {
                return new OperandValue(ReadQuoted('\''));
            }
            if (symbol == '#')
            {
                var text = ReadDelimited('#', '#');
                return new OperandValue(DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
            }
            if (symbol == '{')
            {
                return new OperandValue(new Guid(ReadDelimited('{', '}')));
            }
            if (symbol == '?')
            {
                _position++;
                if (_parameterIndex >= _parameters.Length)
                {
                    throw Error("missing parameter value");
                }
                return CriteriaOperator.FromValue(_parameters[_parameterIndex++]);
            }
            if (char.IsDigit(symbol) || symbol == '-' || symbol == '+' || symbol == '.')
            {
                return new OperandValue(ReadNumber());
            }

            var word = PeekWord();
            if (word.Length == 0)
            {
                throw Error("operand expected");
            }
            _position += word.Length;
            if (string.Equals(word, "True", StringComparison.OrdinalIgnoreCase))
            {
                return new OperandValue(true);
            }
            if (string.Equals(word, "False", StringComparison.OrdinalIgnoreCase))
            {
                return new OperandValue(false);
            }
            if (string.Equals(word, "null", StringComparison.OrdinalIgnoreCase))
            {
                return new OperandValue(null);
            }

            FunctionOperatorType function;
            if (Enum.TryParse(word, true, out function) && TrySymbol("("))
            {
                var operands = new List<CriteriaOperator>();
                if (!TrySymbol(")"))
                {
                    do
                    {
                        operands.Add(ParseOr());
                    }
                    while (TrySymbol(","));
                    Expect(")");
                }
                return new FunctionOperator(function, operands);
            }

            // A bare word names a property, as in "Name = 'x'".
            return new OperandProperty(word);
        }

        private CriteriaOperator ParsePropertyOrAggregate()
        {
            var name = ReadDelimited('[', ']');
            CriteriaOperator condition = null;
            SkipSpaces();
            var save = _position;
            if (_position < _text.Length && _text[_position] == '[')
            {
                _position++;
                condition = ParseOr();
                Expect("]");
            }

            if (TrySymbol("."))
            {
                var word = PeekWord();
                Aggregate aggregate;
                if (Enum.TryParse(word, true, out aggregate))
                {
                    _position += word.Length;
                    Expect("(");
                    CriteriaOperator expression = null;
                    if (!TrySymbol(")"))
                    {
                        expression = ParseOr();
                        Expect(")");
                    }
                    if (name.StartsWith("<", StringComparison.Ordinal) && name.EndsWith(">", StringComparison.Ordinal))
                    {
                        return new JoinOperand(name.Substring(1, name.Length - 2), condition, aggregate, expression);
                    }
                    return new AggregateOperand(new OperandProperty(name), expression, aggregate, condition);
                }
            }

            if (!ReferenceEquals(condition, null))
            {
                throw Error("aggregate expected after the collection condition");
            }
            _position = save;
            return new OperandProperty(name);
        }

        private string ReadDelimited(char open, char close)
        {
            SkipSpaces();
            if (_text[_position] != open)
            {
                throw Error("'" + open + "' expected");
            }
            var end = _text.IndexOf(close, _position + 1);
            if (end < 0)
            {
                throw Error("'" + close + "' expected");
            }
            var content = _text.Substring(_position + 1, end - _position - 1);
            _position = end + 1;
            return content;
        }

        private string ReadQuoted(char quote)
        {
            var builder = new StringBuilder();
            _position++;
            while (true)
            {
                if (_position >= _text.Length)
                {
                    throw Error("closing quote expected");
                }
                var symbol = _text[_position++];
                if (symbol == quote)
                {
                    if (_position < _text.Length && _text[_position] == quote)
                    {
                        builder.Append(quote);
                        _position++;
                        continue;
                    }
                    return builder.ToString();
                }
                builder.Append(symbol);
            }
        }

        private object ReadNumber()
        {
            var start = _position;
            if (_text[_position] == '-' || _text[_position] == '+')
            {
                _position++;
            }
            var isReal = false;
            while (_position < _text.Length)
            {
                var symbol = _text[_position];
                if (char.IsDigit(symbol))
                {
                    _position++;
                }
                else if (symbol == '.' || symbol == 'E' || symbol == 'e')
                {
                    isReal = true;
                    _position++;
                    if ((symbol == 'E' || symbol == 'e') && _position < _text.Length && (_text[_position] == '-' || _text[_position] == '+'))
                    {
                        _position++;
                    }
                }
                else
                {
                    break;
                }
            }
            var text = _text.Substring(start, _position - start);
            if (isReal)
            {
                return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            // Literal suffixes such as 1.5m are not read in this stub, so text using one fails to
            // parse. The DevExpress parser reads a number with the m suffix as a decimal.
            long number = long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
            if (number >= int.MinValue && number <= int.MaxValue)
            {
                return (int)number;
            }
            return number;
        }
    }
}
