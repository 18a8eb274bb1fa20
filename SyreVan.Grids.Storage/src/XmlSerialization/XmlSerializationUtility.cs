/*
 * Maps CLR types and properties to XML names and serializer objects by reflection over the
 * System.Xml.Serialization attributes. GetSerializationType decides how a property is stored, and
 * CreatePropertyMapper turns that decision into a mapping object. CreateValueWriter picks the
 * writer for a value's type and falls back to TypeMapping for complex types; CreateInstance builds
 * objects for reading. The attribute, array and element name helpers share one rule: use the
 * attribute's name when it is set and not empty, otherwise the property name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.XmlSerialization.Serializers;

namespace SyreVan.Grids.Storage.XmlSerialization;

internal static class XmlSerializationUtility
{
    public static string GetRootElementName(Type type)
    {
        // ReSharper disable once PossibleNullReferenceException
        var attribute = type.GetTypeInfo().GetCustomAttribute<XmlRootAttribute>(true);
        // Inherited XmlRoot attributes count; unlike the property name helpers, this returns the
        // attribute's ElementName without an empty check.
        if (attribute != null)
            return attribute.ElementName;

        return type.Name;
    }

    /// <summary>
    /// The checks run in order and the first match wins. Ignored or read-only properties are
    /// skipped, so they never throw, even when they are collections. Collections without XmlArray
    /// throw. After that, XmlArray wins over XmlAttribute, then XmlText, then XmlExternalFile, and
    /// Element is the default. For example, a settable List&lt;string&gt; property carrying both
    /// XmlArray and XmlAttribute is treated as an Array.
    /// </summary>
    public static XmlSerializationType GetSerializationType(PropertyInfo property)
    {
        // These are not serializeable
        if (property.GetCustomAttribute<XmlIgnoreAttribute>(true) != null)
            return XmlSerializationType.None;

        // These are read-only
        if (!property.CanWrite)
            return XmlSerializationType.None;

        // Collections MUST use the XmlArrayAttribute
        if (ImplementsInterface(property.PropertyType, typeof(ICollection)) && property.GetCustomAttribute<XmlArrayAttribute>(true) == null)
            throw new InvalidOperationException($"The '{property.Name}' property on '{property.DeclaringType.Name}' is a collection and must use the [XmlArray] attribute");

        if (property.GetCustomAttribute<XmlArrayAttribute>(true) != null)
            return XmlSerializationType.Array;

        if (property.GetCustomAttribute<XmlAttributeAttribute>(true) != null)
            return XmlSerializationType.Attribute;

        if (property.GetCustomAttribute<XmlTextAttribute>(true) != null)
            return XmlSerializationType.Text;

        if (property.GetCustomAttribute<XmlExternalFileAttribute>(true) != null)
            return XmlSerializationType.ExternalFile;

        return XmlSerializationType.Element;
    }

    public static string GetAttributeName(PropertyInfo property)
    {
        var attribute = property.GetCustomAttribute<XmlAttributeAttribute>(true);
        if (attribute != null && !String.IsNullOrEmpty(attribute.AttributeName))
            return attribute.AttributeName;

        return property.Name;
    }

    public static string GetArrayName(PropertyInfo property)
    {
        var attribute = property.GetCustomAttribute<XmlArrayAttribute>(true);
        if (attribute != null && !String.IsNullOrEmpty(attribute.ElementName))
            return attribute.ElementName;

        return property.Name;
    }

    public static string GetElementName(PropertyInfo property)
    {
        var attribute = property.GetCustomAttribute<XmlElementAttribute>(true);
        if (attribute != null && !String.IsNullOrEmpty(attribute.ElementName))
            return attribute.ElementName;

        return property.Name;
    }

    /// <summary>
    /// Uses the flattened interface list, which includes inherited interfaces, and exact type
    /// equality, so an open generic interface such as IList&lt;&gt; never matches.
    /// </summary>
    public static bool ImplementsInterface(Type type, Type interfaceType)
    {
        var info = type.GetTypeInfo();

        return info.ImplementedInterfaces.Contains(interfaceType);
    }

    public static IPropertyMapping CreatePropertyMapper(PropertyInfo info)
    {
        var type = XmlSerializationUtility.GetSerializationType(info);
        // Attribute and None have no case here and return null.
        switch (type)
        {
            case XmlSerializationType.Element:
                return new ElementPropertyMapping(info);

            case XmlSerializationType.Array:
                return new ArrayPropertyMapping(info);

            case XmlSerializationType.Text:
                return new TextPropertyMapping(info);

            case XmlSerializationType.ExternalFile:
                return new ExternalFilePropertyMapping(info);
        }

        return null;
    }

    public static ICustomXmlWriter CreateValueWriter(Type type, bool allowComplex, string elementNameOverride = null, bool isRootElement = false)
    {
        var info = type.GetTypeInfo();
        // Nullable<T> is unwrapped first, so an int? is written by the writer for int.
        if (info.IsGenericType && info.GetGenericTypeDefinition() == typeof(Nullable<>) && type.GenericTypeArguments.Count() == 1)
            type = type.GenericTypeArguments[0];

        // See if the type has a custom serializer defined
        var customSerializer = CustomXmlSerializerOverrides.GetCustomSerializer(type, elementNameOverride, isRootElement);
        if (customSerializer != null)
            return customSerializer;
        if (XmlSerializationUtility.ImplementsInterface(type, typeof(IXmlSerializable)))
            return new IXmlSerializableValueSerializer(type);
        if (XmlSerializationUtility.ImplementsInterface(type, typeof(ICustomXmlSerializable)))
            return new CustomXmlSerializableValueSerializer(type);

        if (type.GetTypeInfo().IsEnum)
            return new EnumValueSerializer(type);

        if (type == typeof(String))
            return new StringValueSerializer(allowComplex);

        if (type == typeof(Boolean))
            return new BooleanValueSerializer();

        if (type == typeof(TimeSpan))
            return new TimeSpanValueSerializer();

        if (type == typeof(DateTime))
            return new DateTimeValueSerializer();

        // This is reached only after the Boolean check, so bool keeps its own writer. Decimal is
        // not primitive, so it falls through to TypeMapping or to the exception.
        if (type.GetTypeInfo().IsPrimitive)
            return new PrimitiveValueSerializer(type);

        // When allowComplex is false, any type not matched above throws instead.
        if (allowComplex)
            return new TypeMapping(type, elementNameOverride, isRootElement);

        throw new Exception("CreateValueWriter failed");
    }

    public static Object CreateInstance(Type type)
    {
        var info = type.GetTypeInfo();
        // Value types skip the check because Activator can create them with default values;
        // reference types need a public parameterless constructor.
        if (!info.IsValueType && !info.DeclaredConstructors.Any(x => x.IsPublic && x.GetParameters().Length == 0))
            throw new InvalidOperationException($"Type '{type.Name} needs to have a public default constructor'");
        return Activator.CreateInstance(type);
    }
}
