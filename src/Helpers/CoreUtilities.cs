using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace JalreVo.Helpers
{
    public static class CoreUtilities
    {
        /// <summary>
        /// Change event for the property a lambda names, e.g. e => e.Title, so a rename is caught
        /// by the compiler. Value-type properties arrive wrapped in a boxing conversion.
        /// </summary>
        public static PropertyChangedEventArgs PropertyChangeEventArgsFor<T>(Expression<Func<T, object>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return new PropertyChangedEventArgs(((MemberExpression)body).Member.Name);
        }
    }
}
