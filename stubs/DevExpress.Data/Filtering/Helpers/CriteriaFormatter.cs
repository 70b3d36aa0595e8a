// Stand-in for the DevExpress data library (DevExpress.Data.Filtering.Helpers): prints a criteria tree as filter text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>
    /// Prints criteria in the text form that CriteriaParser reads: [Property], 'text', 12, 1.5,
    /// True, null, #2014-01-31T10:00:00.0000000#, A = B, A Like 'x%', A In ('a', 'b'),
    /// A Between (1, 2), A Is Null, Not A, Contains([A], 'x'), [Items][Cond].Count() and groups
    /// joined by And / Or. Enum values print as their name in quotes.
    /// </summary>
    public class CriteriaFormatter : IClientCriteriaVisitor
    {
        public static string Format(CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null))
            {
                return string.Empty;
            }
            return (string)criteria.Accept(new CriteriaFormatter());
        }

        public static string FormatValue(object value)
        {
            if (value == null || value is DBNull)
            {
                return "null";
            }
            // Enum values print as a quoted name in this stub, so they parse back as plain
            // strings. DevExpress prints them in its ##Enum# form, which its parser reads back as
            // the enum value.
            if (value is string || value is char || value is Enum)
            {
                return "'" + value.ToString().Replace("'", "''") + "'";
            }
            if (value is bool)
            {
                return (bool)value ? "True" : "False";
            }
            if (value is DateTime)
            {
                return "#" + ((DateTime)value).ToString("o", CultureInfo.InvariantCulture) + "#";
            }
            if (value is Guid)
            {
                return "{" + value + "}";
            }
            if (value is double || value is float || value is decimal)
            {
                var text = Convert.ToString(value, CultureInfo.InvariantCulture);
                if (text.IndexOfAny(new[] { '.', 'E', 'e' }) < 0 && !text.Contains("Infinity") && !text.Contains("NaN"))
                {
                    text += ".0";
                }
                return text;
            }
            if (value is IConvertible && IsInteger(value))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return "'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
        }

        private static bool IsInteger(object value)
        {
            return value is int || value is long || value is short || value is byte || value is sbyte
                || value is uint || value is ulong || value is ushort;
        }

        private static bool IsPrimary(CriteriaOperator criteria)
        {
            return criteria is OperandProperty || criteria is OperandValue || criteria is FunctionOperator
                || criteria is AggregateOperand || criteria is JoinOperand;
        }

        private static bool IsEmptyGroup(CriteriaOperator criteria)
        {
            var group = criteria as GroupOperator;
            return group != null && group.Operands.All(o => ReferenceEquals(o, null) || IsEmptyGroup(o));
        }

        private string Nested(CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null))
            {
                return "null";
            }
            var text = (string)criteria.Accept(this);
            return IsPrimary(criteria) ? text : "(" + text + ")";
        }

        public object Visit(BetweenOperator theOperator)
        {
            return Nested(theOperator.TestExpression) + " Between (" + Nested(theOperator.BeginExpression) + ", " + Nested(theOperator.EndExpression) + ")";
        }

        public object Visit(BinaryOperator theOperator)
        {
            return Nested(theOperator.LeftOperand) + " " + OperatorText(theOperator.OperatorType) + " " + Nested(theOperator.RightOperand);
        }

        public static string OperatorText(BinaryOperatorType type)
        {
            switch (type)
            {
                case BinaryOperatorType.Equal: return "=";
                case BinaryOperatorType.NotEqual: return "<>";
                case BinaryOperatorType.Greater: return ">";
                case BinaryOperatorType.Less: return "<";
                case BinaryOperatorType.LessOrEqual: return "<=";
                case BinaryOperatorType.GreaterOrEqual: return ">=";
                case BinaryOperatorType.Like: return "Like";
                case BinaryOperatorType.BitwiseAnd: return "&";
                case BinaryOperatorType.BitwiseOr: return "|";
                case BinaryOperatorType.BitwiseXor: return "^";
                case BinaryOperatorType.Divide: return "/";
                case BinaryOperatorType.Modulo: return "%";
                case BinaryOperatorType.Multiply: return "*";
                case BinaryOperatorType.Plus: return "+";
                default: return "-";
            }
        }

        public object Visit(UnaryOperator theOperator)
        {
            switch (theOperator.OperatorType)
            {
                case UnaryOperatorType.Not: return "Not " + Nested(theOperator.Operand);
                case UnaryOperatorType.IsNull: return Nested(theOperator.Operand) + " Is Null";
                case UnaryOperatorType.Minus: return "-" + Nested(theOperator.Operand);
                case UnaryOperatorType.Plus: return "+" + Nested(theOperator.Operand);
                default: return "~" + Nested(theOperator.Operand);
            }
        }

        public object Visit(InOperator theOperator)
        {
            return Nested(theOperator.LeftOperand) + " In (" + string.Join(", ", theOperator.Operands.Select(Nested)) + ")";
        }

        public object Visit(GroupOperator theOperator)
        {
            var separator = theOperator.OperatorType == GroupOperatorType.And ? " And " : " Or ";
            // Empty groups hold for every object and are left out.
            return string.Join(separator, theOperator.Operands.Where(o => !ReferenceEquals(o, null) && !IsEmptyGroup(o)).Select(Nested));
        }

        public object Visit(OperandValue theOperand)
        {
            return FormatValue(theOperand.Value);
        }

        public object Visit(FunctionOperator theOperator)
        {
            return theOperator.OperatorType + "(" + string.Join(", ", theOperator.Operands.Select(Nested)) + ")";
        }

        public object Visit(OperandProperty theOperand)
        {
            return "[" + theOperand.PropertyName + "]";
        }

        public object Visit(AggregateOperand theOperand)
        {
            var collection = ReferenceEquals(theOperand.CollectionProperty, null) ? string.Empty : (string)theOperand.CollectionProperty.Accept(this);
            return AggregateText(collection, theOperand.Condition, theOperand.AggregateType, theOperand.AggregatedExpression);
        }

        public object Visit(JoinOperand theOperand)
        {
            return AggregateText("[<" + theOperand.JoinTypeName + ">]", theOperand.Condition, theOperand.AggregateType, theOperand.AggregatedExpression);
        }

        private string AggregateText(string collection, CriteriaOperator condition, Aggregate type, CriteriaOperator expression)
        {
            var builder = new StringBuilder(collection);
            if (!ReferenceEquals(condition, null))
            {
                builder.Append('[').Append((string)condition.Accept(this)).Append(']');
            }
            builder.Append('.').Append(type).Append('(');
            if (!ReferenceEquals(expression, null))
            {
                builder.Append((string)expression.Accept(this));
            }
            return builder.Append(')').ToString();
        }
    }
}
