/*
 * Extracts the PropertyInfo selected by a single-parameter lambda such as x => x.Name.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace SyreVan.Grids.Grid3.Framework.UI.Commands
{
	public static class PropertySelectorUtils
	{
		public static string GetPropertyName(LambdaExpression propSelector)
			=> GetProperty(propSelector).Name;

		public static PropertyInfo GetProperty(LambdaExpression propSelector)
		{
			var body = propSelector.Body;
			if (propSelector.Parameters.Count != 1)
			{
				throw new ArgumentException("Property accessor must have exactly one argument.");
			}

			// A value-type property selected through Func<T, object>, e.g. x => x.Count, arrives
			// wrapped in a boxing Convert node, so one such node is stripped.
			if (body.NodeType == ExpressionType.Convert)
			{
				body = ((UnaryExpression)body).Operand;
			}

			if (body.NodeType != ExpressionType.MemberAccess)
			{
				throw new ArgumentException("Lambda expression is not a property accessor");
			}

			// Yields null when the member is a field rather than a property.
			return ((MemberExpression)body).Member as PropertyInfo;
		}
	}
}
