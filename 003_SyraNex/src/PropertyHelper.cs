/*
 * Returns the member name from a lambda: () => Count gives "Count"; other body types fail the
 * cast.
 */
using System;
using System.Linq.Expressions;

namespace SyraNex
{
    public static class PropertyHelper
    {
        public static string GetName<T>(Expression<Func<T>> expression)
        {
            MemberExpression body = (MemberExpression)expression.Body;
            return body.Member.Name;
        }
    }
}
