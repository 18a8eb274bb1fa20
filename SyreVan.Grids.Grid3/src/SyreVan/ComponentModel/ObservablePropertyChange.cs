using System.Linq.Expressions;

namespace SyreVan.ComponentModel
{
    /// <summary>Names a property from an expression such as <c>() => default(Cell).IsSelected</c>, for comparing with a change's name.</summary>
    public static class ObservablePropertyChange
    {
        public static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
