// Stand-in for Prism 4's property-name helper (Microsoft.Practices.Prism): reads the property name
// out of an expression such as () => Progress, for NotificationObject.RaisePropertyChanged.
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Microsoft.Practices.Prism
{
    internal static class PropertySupport
    {
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException(nameof(propertyExpression));
            if (!(propertyExpression.Body is MemberExpression member) || !(member.Member is PropertyInfo property))
                throw new ArgumentException("The expression does not name a property.", nameof(propertyExpression));
            return property.Name;
        }
    }
}
