// Stands in for MvvmCross (not served here): reads a property name from () => Property.
using System;
using System.Linq.Expressions;

namespace MvvmCross.Base
{
    public static class MvxPropertyNameExtensions
    {
        public static string GetPropertyNameFromExpression<T>(this object target, Expression<Func<T>> expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return (body as MemberExpression)?.Member.Name
                ?? throw new ArgumentException("The expression must name a property, as in () => Property.", nameof(expression));
        }
    }
}
