// Stand-in for Cinch's ObservableHelper (Cinch): PropertyChangedEventArgs named from a property expression.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Cinch
{
    public static class ObservableHelper
    {
        /// <summary>
        /// Makes the arguments of a change of the property the expression reads, e.g.
        /// CreateArgs&lt;MyViewModel&gt;(x =&gt; x.Name) names "Name".
        /// </summary>
        public static PropertyChangedEventArgs CreateArgs<T>(Expression<Func<T, object>> propertyExpression)
        {
            return new PropertyChangedEventArgs(GetPropertyName(propertyExpression));
        }

        public static string GetPropertyName<T>(Expression<Func<T, object>> propertyExpression)
        {
            var body = propertyExpression.Body;

            // A property of a value type is boxed to object, which wraps it in a conversion.
            var unary = body as UnaryExpression;
            if (unary != null)
            {
                body = unary.Operand;
            }

            var member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must read a property.", "propertyExpression");
            }

            return member.Member.Name;
        }
    }
}
