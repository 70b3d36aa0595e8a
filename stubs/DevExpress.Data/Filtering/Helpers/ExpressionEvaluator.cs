// Stand-in for the DevExpress data library (DevExpress.Data.Filtering.Helpers): evaluates criteria against objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>
    /// Evaluates a criteria against objects whose properties are read through the given property
    /// descriptors (or, for nested paths "A.B" and aggregated items, through their own
    /// descriptors). A property the object does not have reads as null. Text comparisons and Like
    /// ignore case unless caseSensitive is set; an enum value equals its name.
    /// </summary>
    public class ExpressionEvaluator
    {
        private readonly PropertyDescriptorCollection _properties;
        private readonly CriteriaOperator _criteria;
        private readonly bool _caseSensitive;

        public ExpressionEvaluator(PropertyDescriptorCollection properties, CriteriaOperator criteria, bool caseSensitive)
        {
            _properties = properties;
            _criteria = criteria;
            _caseSensitive = caseSensitive;
        }

        public object Evaluate(object theObject)
        {
            if (ReferenceEquals(_criteria, null))
            {
                return null;
            }
            return _criteria.Accept(new EvaluatingVisitor(this, theObject, _properties));
        }

        /// <summary>
        /// True when the criteria holds for the object; no criteria fits every object.
        /// </summary>
        public bool Fit(object theObject)
        {
            if (ReferenceEquals(_criteria, null))
            {
                return true;
            }
            return ToBoolean(Evaluate(theObject));
        }

        internal static bool ToBoolean(object value)
        {
            if (value == null)
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            if (IsNumeric(value))
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
            }
            bool parsed;
            return bool.TryParse(value.ToString(), out parsed) && parsed;
        }

        internal static bool IsNumeric(object value)
        {
            return value is int || value is long || value is short || value is byte || value is sbyte || value is uint
                || value is ulong || value is ushort || value is double || value is float || value is decimal;
        }

        internal string AsText(object value)
        {
            if (value == null)
            {
                return null;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        internal StringComparison TextComparison
        {
            get { return _caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase; }
        }

        /// <summary>
        /// Compares two values: null sorts first, numbers by value, an enum with text by name,
        /// text with the case rule, other values through IComparable after converting the right
        /// side to the left side's type. Values that cannot be ordered compare by their text.
        /// </summary>
        internal int Compare(object left, object right)
        {
            if (left == null || left is DBNull)
            {
                return (right == null || right is DBNull) ? 0 : -1;
            }
            if (right == null || right is DBNull)
            {
                return 1;
            }
            if (IsNumeric(left) && IsNumeric(right))
            {
                if (left is double || left is float || right is double || right is float)
                {
                    return Convert.ToDouble(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(right, CultureInfo.InvariantCulture));
                }
                return Convert.ToDecimal(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(right, CultureInfo.InvariantCulture));
            }
            if (left is Enum || right is Enum)
            {
                if (left is Enum && right is Enum && left.GetType() == right.GetType())
                {
                    return ((IComparable)left).CompareTo(right);
                }
                if (IsNumeric(left) || IsNumeric(right))
                {
                    return Convert.ToInt64(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToInt64(right, CultureInfo.InvariantCulture));
                }
                return string.Compare(left.ToString(), right.ToString(), TextComparison);
            }
            if (left is string || right is string)
            {
                return string.Compare(AsText(left), AsText(right), TextComparison);
            }
            var comparable = left as IComparable;
            if (comparable != null)
            {
                try
                {
                    var converted = right.GetType() == left.GetType() ? right : Convert.ChangeType(right, left.GetType(), CultureInfo.InvariantCulture);
                    return comparable.CompareTo(converted);
                }
                catch (InvalidCastException)
                {
                }
                catch (FormatException)
                {
                }
                catch (ArgumentException)
                {
                }
            }
            if (Equals(left, right))
            {
                return 0;
            }
            return string.Compare(AsText(left), AsText(right), TextComparison);
        }

        internal bool AreEqual(object left, object right)
        {
            if ((left == null || left is DBNull) || (right == null || right is DBNull))
            {
                return (left == null || left is DBNull) && (right == null || right is DBNull);
            }
            if (Equals(left, right))
            {
                return true;
            }
            return Compare(left, right) == 0;
        }

        /// <summary>
        /// SQL-style Like: % stands for any text, _ for one character.
        /// </summary>
        internal bool IsLike(object value, object pattern)
        {
            var text = AsText(value);
            var patternText = AsText(pattern);
            if (text == null || patternText == null)
            {
                return false;
            }
            var builder = new StringBuilder("^");
            foreach (var symbol in patternText)
            {
                if (symbol == '%')
                {
                    builder.Append(".*");
                }
                else if (symbol == '_')
                {
                    builder.Append('.');
                }
                else
                {
                    builder.Append(Regex.Escape(symbol.ToString()));
                }
            }
            builder.Append('$');
            var options = RegexOptions.Singleline | (_caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
            return Regex.IsMatch(text, builder.ToString(), options);
        }

        /// <summary>
        /// Works out one criteria node for one object.
        /// </summary>
        private class EvaluatingVisitor : IClientCriteriaVisitor
        {
            private readonly ExpressionEvaluator _owner;
            private readonly object _target;
            private readonly PropertyDescriptorCollection _properties;

            public EvaluatingVisitor(ExpressionEvaluator owner, object target, PropertyDescriptorCollection properties)
            {
                _owner = owner;
                _target = target;
                _properties = properties;
            }

            private object Eval(CriteriaOperator criteria)
            {
                return ReferenceEquals(criteria, null) ? null : criteria.Accept(this);
            }

            public object Visit(BetweenOperator theOperator)
            {
                var value = Eval(theOperator.TestExpression);
                return _owner.Compare(value, Eval(theOperator.BeginExpression)) >= 0 && _owner.Compare(value, Eval(theOperator.EndExpression)) <= 0;
            }

            public object Visit(BinaryOperator theOperator)
            {
                var left = Eval(theOperator.LeftOperand);
                var right = Eval(theOperator.RightOperand);
                switch (theOperator.OperatorType)
                {
                    case BinaryOperatorType.Equal:
                        return _owner.AreEqual(left, right);
                    case BinaryOperatorType.NotEqual:
                        return !_owner.AreEqual(left, right);
                    case BinaryOperatorType.Greater:
                        return left != null && right != null && _owner.Compare(left, right) > 0;
                    case BinaryOperatorType.Less:
                        return left != null && right != null && _owner.Compare(left, right) < 0;
                    case BinaryOperatorType.GreaterOrEqual:
                        return left != null && right != null && _owner.Compare(left, right) >= 0;
                    case BinaryOperatorType.LessOrEqual:
                        return left != null && right != null && _owner.Compare(left, right) <= 0;
                    case BinaryOperatorType.Like:
                        return _owner.IsLike(left, right);
                    default:
                        return Arithmetic(theOperator.OperatorType, left, right);
                }
            }

            private object Arithmetic(BinaryOperatorType type, object left, object right)
            {
                if (left == null || right == null)
                {
                    return null;
                }
                if (type == BinaryOperatorType.Plus && (left is string || right is string))
                {
                    return _owner.AsText(left) + _owner.AsText(right);
                }
                if (type == BinaryOperatorType.BitwiseAnd || type == BinaryOperatorType.BitwiseOr || type == BinaryOperatorType.BitwiseXor)
                {
                    var a = Convert.ToInt64(left, CultureInfo.InvariantCulture);
                    var b = Convert.ToInt64(right, CultureInfo.InvariantCulture);
                    return type == BinaryOperatorType.BitwiseAnd ? a & b : type == BinaryOperatorType.BitwiseOr ? a | b : a ^ b;
                }
                // Both sides become decimal here, so 2 + 3 gives the decimal 5 and a double
                // operand also comes back as decimal. DevExpress's own evaluator keeps the
                // operands' numeric types, so there int + int gives an int.
                var x = Convert.ToDecimal(left, CultureInfo.InvariantCulture);
                var y = Convert.ToDecimal(right, CultureInfo.InvariantCulture);
                switch (type)
                {
                    case BinaryOperatorType.Plus: return x + y;
                    case BinaryOperatorType.Minus: return x - y;
                    case BinaryOperatorType.Multiply: return x * y;
                    case BinaryOperatorType.Divide: return x / y;
                    default: return x % y;
                }
            }

            public object Visit(UnaryOperator theOperator)
            {
                var value = Eval(theOperator.Operand);
                switch (theOperator.OperatorType)
                {
                    case UnaryOperatorType.Not:
                        return !ToBoolean(value);
                    case UnaryOperatorType.IsNull:
                        return value == null || value is DBNull;
                    case UnaryOperatorType.Minus:
                        return value == null ? null : (object)(-Convert.ToDecimal(value, CultureInfo.InvariantCulture));
                    case UnaryOperatorType.Plus:
                        return value;
                    default:
                        return value == null ? null : (object)(~Convert.ToInt64(value, CultureInfo.InvariantCulture));
                }
            }

            public object Visit(InOperator theOperator)
            {
                var value = Eval(theOperator.LeftOperand);
                return theOperator.Operands.Any(operand => _owner.AreEqual(value, Eval(operand)));
            }

            /// <summary>
            /// Null operands are skipped, and a group with no operands holds.
            /// </summary>
            public object Visit(GroupOperator theOperator)
            {
                var operands = theOperator.Operands.Where(o => !ReferenceEquals(o, null)).ToList();
                if (operands.Count == 0)
                {
                    return true;
                }
                if (theOperator.OperatorType == GroupOperatorType.And)
                {
                    return operands.All(operand => ToBoolean(Eval(operand)));
                }
                return operands.Any(operand => ToBoolean(Eval(operand)));
            }

            public object Visit(OperandValue theOperand)
            {
                return theOperand.Value;
            }

            public object Visit(FunctionOperator theOperator)
            {
                var operands = theOperator.Operands;
                switch (theOperator.OperatorType)
                {
                    case FunctionOperatorType.Iif:
                        for (int i = 0; i + 1 < operands.Count; i += 2)
                        {
                            if (ToBoolean(Eval(operands[i])))
                            {
                                return Eval(operands[i + 1]);
                            }
                        }
                        return operands.Count % 2 == 1 ? Eval(operands[operands.Count - 1]) : null;
                    case FunctionOperatorType.IsNull:
                        var first = Eval(operands[0]);
                        if (operands.Count == 1)
                        {
                            return first == null || first is DBNull;
                        }
                        return first ?? Eval(operands[1]);
                    case FunctionOperatorType.IsNullOrEmpty:
                        return string.IsNullOrEmpty(_owner.AsText(Eval(operands[0])));
                    case FunctionOperatorType.Concat:
                        return string.Concat(operands.Select(o => _owner.AsText(Eval(o))));
                    case FunctionOperatorType.ToStr:
                        return _owner.AsText(Eval(operands[0]));
                }

                var text = _owner.AsText(Eval(operands[0]));
                if (text == null)
                {
                    return theOperator.OperatorType == FunctionOperatorType.Contains
                        || theOperator.OperatorType == FunctionOperatorType.StartsWith
                        || theOperator.OperatorType == FunctionOperatorType.EndsWith ? (object)false : null;
                }
                switch (theOperator.OperatorType)
                {
                    case FunctionOperatorType.Trim:
                        return text.Trim();
                    case FunctionOperatorType.Len:
                        return text.Length;
                    case FunctionOperatorType.Upper:
                        return text.ToUpperInvariant();
                    case FunctionOperatorType.Lower:
                        return text.ToLowerInvariant();
                    case FunctionOperatorType.Substring:
                        var start = Convert.ToInt32(Eval(operands[1]), CultureInfo.InvariantCulture);
                        if (operands.Count > 2)
                        {
                            return text.Substring(start, Convert.ToInt32(Eval(operands[2]), CultureInfo.InvariantCulture));
                        }
                        return text.Substring(start);
                }

                var part = _owner.AsText(Eval(operands[1]));
                if (part == null)
                {
                    return false;
                }
                switch (theOperator.OperatorType)
                {
                    case FunctionOperatorType.Contains:
                        return text.IndexOf(part, _owner.TextComparison) >= 0;
                    case FunctionOperatorType.StartsWith:
                        return text.StartsWith(part, _owner.TextComparison);
                    default:
                        return text.EndsWith(part, _owner.TextComparison);
                }
            }

            /// <summary>
            /// Reads a property path such as "Device.Name"; a missing property or a null link
            /// gives null. "This" reads the object itself.
            /// </summary>
            public object Visit(OperandProperty theOperand)
            {
                var path = theOperand.PropertyName;
                if (string.IsNullOrEmpty(path) || path == "This")
                {
                    return _target;
                }

                object current = _target;
                var properties = _properties;
                foreach (var name in path.Split('.'))
                {
                    if (current == null)
                    {
                        return null;
                    }
                    var descriptor = (properties != null ? properties.Find(name, false) : null)
                                     ?? TypeDescriptor.GetProperties(current).Find(name, false);
                    if (descriptor == null)
                    {
                        return null;
                    }
                    current = descriptor.GetValue(current);
                    properties = null;
                }
                return current;
            }

            public object Visit(AggregateOperand theOperand)
            {
                var collection = Eval(theOperand.CollectionProperty) as IEnumerable;
                var items = collection == null ? new List<object>() : collection.Cast<object>().ToList();
                return Aggregate(items, theOperand.Condition, theOperand.AggregateType, theOperand.AggregatedExpression);
            }

            public object Visit(JoinOperand theOperand)
            {
                throw new NotSupportedException("Join operand '" + theOperand.JoinTypeName + "' has no object source to join here.");
            }

            private object Aggregate(IList<object> items, CriteriaOperator condition, Aggregate type, CriteriaOperator expression)
            {
                var matching = items.Where(item => ReferenceEquals(condition, null) || ToBoolean(condition.Accept(new EvaluatingVisitor(_owner, item, null)))).ToList();
                switch (type)
                {
                    case Filtering.Aggregate.Exists:
                        return matching.Count > 0;
                    case Filtering.Aggregate.Count:
                        return matching.Count;
                }

                var values = matching.Select(item => ReferenceEquals(expression, null) ? item : expression.Accept(new EvaluatingVisitor(_owner, item, null)))
                                     .Where(v => v != null).ToList();
                switch (type)
                {
                    case Filtering.Aggregate.Single:
                        return values.Count == 1 ? values[0] : null;
                    case Filtering.Aggregate.Sum:
                        // Sum always gives a decimal in this stub, even over int or double values.
                        // DevExpress's evaluator sums in the values' own numeric type.
                        return values.Sum(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                    case Filtering.Aggregate.Avg:
                        return values.Count == 0 ? null : (object)values.Average(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                    case Filtering.Aggregate.Min:
                        return values.Count == 0 ? null : values.Aggregate((a, b) => _owner.Compare(a, b) <= 0 ? a : b);
                    default:
                        return values.Count == 0 ? null : values.Aggregate((a, b) => _owner.Compare(a, b) >= 0 ? a : b);
                }
            }
        }
    }
}
