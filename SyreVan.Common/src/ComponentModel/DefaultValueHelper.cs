/*
 * Resets an object's public instance properties to the values their DefaultValueAttribute
 * declares. ConvertValue turns each declared value into the property's type before it is set.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using SyreVan.Common;

namespace SyreVan.ComponentModel
{
    public static class DefaultValueHelper
    {
        /// <summary>
        /// Sets each writable public property of the object that carries a <see cref="DefaultValueAttribute"/>
        /// to that value. With <paramref name="inherit"/>, an overriding property also takes the
        /// attribute of the property it overrides.
        /// </summary>
        public static void SetAllPropertiesToDefaultAttributes(object obj, bool inherit = false)
        {
            foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Read-only properties and indexers are skipped, since SetValue is called without
                // index arguments.
                if (!property.CanWrite || property.GetIndexParameters().Length > 0)
                    continue;

                var attribute = (DefaultValueAttribute)Attribute.GetCustomAttribute(property, typeof(DefaultValueAttribute), inherit);
                if (attribute == null)
                    continue;

                property.SetValue(obj, ConvertValue(attribute.Value, property.PropertyType));
            }
        }

        private static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;

            // A nullable property converts to its underlying type, e.g. int? converts to int.
            Type targetType = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string text)
            {
                // Strings become colours through Color.FromHtmlColor and enums through Enum.Parse
                // by member name. Other types go through their converter with invariant culture.
                if (targetType == typeof(Color))
                    return Color.FromHtmlColor(text);
                if (targetType.IsEnum)
                    return Enum.Parse(targetType, text);
                return TypeDescriptor.GetConverter(targetType).ConvertFromInvariantString(text);
            }
            // A number for an enum, e.g. 2, becomes the enum value numbered 2. Anything else goes
            // through Convert.ChangeType, which throws when no conversion exists.
            if (targetType.IsEnum)
                return Enum.ToObject(targetType, value);
            return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
        }
    }
}
