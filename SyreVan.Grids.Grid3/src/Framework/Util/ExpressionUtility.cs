/*
 * Turns a property-access lambda such as x => x.Name into its PropertyInfo or its name. Any other
 * expression shape is rejected with an ArgumentException. GetPropertyName just returns the Name of
 * GetPropertyInfo's result.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace SyreVan.Grids.Grid3.Framework.Util
{
    internal static class ExpressionUtility
    {
        public static PropertyInfo GetPropertyInfo<TSource, TProperty>( Expression<Func<TSource, TProperty>> propertyLambda )
        {
            var type = typeof( TSource );

            // Only a bare member access passes. A body with an added conversion, such as a
            // value-type property read as object, gets the method message.
            var member = propertyLambda.Body as MemberExpression;
            if( member == null )
                throw new ArgumentException( $"Expression '{propertyLambda}' refers to a method, not a property." );

            var propInfo = member.Member as PropertyInfo;
            if( propInfo == null )
                throw new ArgumentException( $"Expression '{propertyLambda}' refers to a field, not a property." );

            // Properties declared on TSource or a base class pass. Interface declarations fail,
            // because IsSubclassOf ignores interfaces.
            if( type != propInfo.DeclaringType
                && !type.GetTypeInfo().IsSubclassOf( propInfo.DeclaringType ) )
                throw new ArgumentException( $"Expresion '{propertyLambda}' refers to a property that is not from type {type}." );

            return propInfo;
        }

        public static string GetPropertyName<TSource, TProperty>( Expression<Func<TSource, TProperty>> propertyLambda )
        {
            var nameAndDef = GetPropertyInfo( propertyLambda );
            return nameAndDef.Name;
        }
    }
}
