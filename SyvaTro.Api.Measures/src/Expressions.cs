/*
 * Reads the property targeted by a lambda such as x => x.Prop. It returns either the property's
 * name or its MeasurePropertyAttribute. Both methods accept the member access bare or wrapped in a
 * unary conversion, as when a value-type property is boxed to object. Anything else throws
 * ArgumentException.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace SyvaTro.Api.Measures
{
    static class Expressions
    {
        public static string GetPropertyName<T, T2>(Expression<Func<T, T2>> expression)
        {
            if (expression == null)
                throw new ArgumentNullException(nameof(expression));

            // The second branch unwraps a conversion node; the pattern variable member is assigned
            // inside the condition so one body serves both forms.
            if (expression.Body is MemberExpression member || ((expression.Body is UnaryExpression unaryExpression) && ((member = unaryExpression.Operand as MemberExpression) is object)))
            {
                var propInfo = member.Member as PropertyInfo;

                // A field or other non-property member yields a null propInfo and falls through to
                // the ArgumentException.
                if (propInfo?.DeclaringType != null)
                {
                    return propInfo.Name;
                }

            }
            throw new ArgumentException("Must be called with expression like x => x.PropertyName", nameof(expression));
        }

        public static MeasurePropertyAttribute GetMeasureProperties<T, T2>(Expression<Func<T, T2>> expression)
        {
            if (expression == null)
                throw new ArgumentNullException(nameof(expression));

            if (expression.Body is MemberExpression member || ((expression.Body is UnaryExpression unaryExpression) && ((member = unaryExpression.Operand as MemberExpression) is object)))
            {
                var propInfo = member.Member as PropertyInfo;

                if (propInfo?.DeclaringType != null)
                {
                    // Returns null when the property has no such attribute;
                    // Attribute.GetCustomAttribute throws AmbiguousMatchException if it has more
                    // than one.
                    return Attribute.GetCustomAttribute(propInfo, typeof(MeasurePropertyAttribute)) as MeasurePropertyAttribute;
                }

            }
            throw new ArgumentException("Must be called with expression like x => x.PropertyName", nameof(expression));
        }
    }
}
