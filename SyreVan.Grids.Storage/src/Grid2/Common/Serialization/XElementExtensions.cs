/*
 * Provides LINQ to XML helpers for reading and writing typed values on child elements and
 * attributes. The readers return the caller's default whenever a node is missing, empty or cannot
 * be parsed. The writers look up a child by name with FindOrCreateElement and then set, replace or
 * remove it. Before writing, GetSerializedValue converts enums to integers, bools to -1 or 0, and
 * Color to HTML text. Element names passed as strings convert implicitly to XName.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.Common.Serialization
{
    internal static class XElementExtensions
    {
        public static string GetElementStringValue(this XElement parentElement, XName name, string defaultValue = null)
        {
            XElement element = parentElement.Element(name);

            // An element that exists but has empty text is treated the same as a missing one.
            if (element != null && !string.IsNullOrEmpty(element.Value))
            {
                return element.Value;
            }

            return defaultValue;
        }

        public static string GetAttributeStringValue(this XElement parentElement, XName name, string defaultValue)
        {
            XAttribute attribute = parentElement.Attribute(name);

            if (attribute != null)
            {
                return attribute.Value;
            }

            return defaultValue;
        }

        public static SyreVan.Common.Color GetElementOleColorValue(this XElement parentElement, XName name, SyreVan.Common.Color defaultColor)
        {
            string text = parentElement.GetElementStringValue(name, string.Empty);

            if (string.IsNullOrEmpty(text))
            {
                return defaultColor;
            }

            try
            {
                // The text is parsed as a plain integer OLE color value, and any parse or
                // conversion failure falls back to the default.
                return SyreVan.Common.Color.FromOleColor(int.Parse(text));
            }
            catch
            {
                // Just in case
                return defaultColor;
            }
        }

        public static bool GetElementBoolValue(this XElement parentElement, XName name, bool defaultValue = false)
        {
            string text = parentElement.GetElementStringValue(name, null);

            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }
            else
            {
                // Only "0" and any casing of "false" read as false. Every other non-empty text,
                // for example "-1", reads as true, which matches the -1 written by
                // GetSerializedValue.
                return !(text == "0" || string.Equals(text, "false", StringComparison.OrdinalIgnoreCase));
            }
        }

        public static double GetElementDoubleValue(this XElement parentElement, XName name, double defaultValue)
        {
            string text = parentElement.GetElementStringValue(name, null);

            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }
            // Parsing uses the invariant culture and allows thousands separators, so "1,500.5"
            // reads as 1500.5 on every machine.
            if (!double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, NumberFormatInfo.InvariantInfo, out var value))
            {
                return defaultValue;
            }

            return value;
        }

        public static int GetElementIntValue(this XElement parentElement, XName name, int defaultValue)
        {
            string text = parentElement.GetElementStringValue(name, null);

            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }
            // int.TryParse without a culture argument uses the current culture's integer rules.
            if (!int.TryParse(text, out var value))
            {
                return defaultValue;
            }

            return value;
        }

        public static TimeSpan GetElementTimeSpanValueFromMilliseconds(this XElement parentElement, XName name, TimeSpan defaultValue)
        {
            // The default is converted to milliseconds so that a missing element gives it back
            // unchanged. An element holding "250" gives 250 ms.
            return TimeSpan.FromMilliseconds(parentElement.GetElementDoubleValue(name, defaultValue.TotalMilliseconds));
        }

        public static TimeSpan GetElementTimeSpanValueFromSeconds(this XElement parentElement, XName name, TimeSpan defaultValue)
        {
            return TimeSpan.FromSeconds(parentElement.GetElementDoubleValue(name, defaultValue.TotalSeconds));
        }

        public static TEnum GetElementEnumValue<TEnum>(this XElement parentElement, XName name, TEnum defaultValue) where TEnum : struct
        {
            string text = parentElement.GetElementStringValue(name, null);

            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }
            // Enum.TryParse accepts a member name in matching case or a numeric string.
            if (!Enum.TryParse<TEnum>(text, out var value))
            {
                return defaultValue;
            }

            return value;
        }

        public static bool GetAttributeBoolValue(this XElement parentElement, XName name, bool defaultValue)
        {
            string text = parentElement.GetAttributeStringValue(name, null);

            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }
            else
            {
                // Uses the same true and false rules as GetElementBoolValue.
                return !(text == "0" || string.Equals(text, "false", StringComparison.OrdinalIgnoreCase));
            }
        }

        public static int GetAttributeIntValue(this XElement parentElement, XName name, int defaultValue)
        {
            string text = parentElement.GetAttributeStringValue(name, null);

            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }
            if (!int.TryParse(text, out var value))
            {
                return defaultValue;
            }

            return value;
        }

        public static void ReplaceAttributeValue<T>(this XElement parentElement, string attributeName, T value) where T : struct
        {
            var originalValue = GetSerializedValue<T>(value);
            parentElement.SetAttributeValue(attributeName, originalValue);
        }

        public static void RemoveAttribute(this XElement parentElement, string attributeName)
        {
            XAttribute attribute = parentElement.Attribute(attributeName);

            if (attribute != null)
            {
                attribute.Remove();
            }
        }

        public static void ReplaceElement<TSerializer, T>(this XElement parentElement, TSerializer serializer, T value) where TSerializer : StorageSerializerBase<T> where T : class, SyreVan.Grids.Storage.Common.Serialization.IStorageSerializable, new()
        {
            XElement valueElement = serializer.Serialize(value);

            if (valueElement != null)
            {
                // When the element is missing, an empty one is appended first and then replaced,
                // so a new element goes at the end and an existing one keeps its position.
                parentElement.FindOrCreateElement(valueElement.Name.ToString()).ReplaceWith(valueElement);
            }
            else
            {
                // Remove the element entirely if it's null.

                XElement element = parentElement.Element(serializer.ElementName);

                if (element != null)
                {
                    element.Remove();
                }
            }
        }

        public static void ReplaceElement(this XElement parentElement, XElement value)
        {
            parentElement.FindOrCreateElement(value.Name.ToString()).ReplaceWith(value);
        }

        public static void ReplaceElementContent(this XElement parentElement, string elementName, XObject value, bool removeIfNull = false)
        {
            XElement element = parentElement.FindOrCreateElement(elementName);

            // ReplaceNodes swaps only the child content, so attributes stay. An element with
            // neither content nor attributes is removed.
            if (value != null || element.HasAttributes)
            {
                element.ReplaceNodes(value);
            }
            else
            {
                element.Remove();
            }
        }

        public static void ReplaceElementValue<T>(this XElement parentElement, string elementName, T? value, bool removeIfNull = false) where T : struct
        {
            XElement element = parentElement.FindOrCreateElement(elementName);
            var originalValue = GetSerializedValue<T>(value);

            // The element is found or created before the check. If the value serializes to null
            // and the element has no attributes, it is removed, whether it was already there or
            // was just added.
            if (originalValue != null || element.HasAttributes)
            {
                element.SetValue(originalValue);
            }
            else
            {
                element.Remove();
            }
        }

        public static void ReplaceElementValue<T>(this XElement parentElement, string elementName, T value, bool removeIfNull = false)
        {
            XElement element = parentElement.FindOrCreateElement(elementName);
            var originalValue = GetSerializedValue(value);

            if (originalValue != null || element.HasAttributes)
            {
                element.SetValue(originalValue);
            }
            else
            {
                element.Remove();
            }
        }

        public static void ReplaceElementValue(this XElement parentElement, string elementName, string value)
        {
            // A non-empty value creates the element if it is missing. An empty string only updates
            // an element that already exists and never adds one.
            if (!string.IsNullOrEmpty(value))
            {
                parentElement.FindOrCreateElement(elementName).SetValue(value);
            }
            else
            {
                // Do not add empty elements unless they already exist.
                var element = parentElement.FindElement(elementName);

                if (element != null)
                {
                    element.SetValue(value);
                }
            }
        }

        private static object GetSerializedValue<T>(T? value) where T : struct
        {
            if (!value.HasValue)
            {
                return null;
            }

            return GetSerializedValue(value.Value);
        }

        private static object GetSerializedValue<T>(T value)
        {
            object originalValue = value;

            if (typeof(T).GetTypeInfo().IsEnum)
            {
                originalValue = Convert.ChangeType(originalValue, typeof(int));
            }
            else if (typeof(T) == typeof(bool))
            {
                // Bools are written as -1 and 0 rather than true and false, which the bool readers
                // accept.
                originalValue = (bool)Convert.ChangeType(originalValue, typeof(bool)) ? -1 : 0;
            }
            else if (typeof(T) == typeof(SyreVan.Common.Color))
            {
                // Colors written through this path become HTML color text, not the OLE integer
                // that GetElementOleColorValue reads. ReplaceElementOleColorValue writes that
                // integer form.
                originalValue = ((SyreVan.Common.Color)Convert.ChangeType(originalValue, typeof(SyreVan.Common.Color))).ToHtmlColor();
            }

            return originalValue;
        }

        public static void ReplaceElementOleColorValue(this XElement parentElement, string elementName, SyreVan.Common.Color value, bool removeIfNull = false)
        {
            parentElement.FindOrCreateElement(elementName).SetValue(value.ToOleColor());
        }

        public static XElement FindOrCreateElement(this XElement parentElement, string elementName)
        {
            XElement element;

            if (parentElement.Element(elementName) != null)
            {
                element = parentElement.Element(elementName);
            }
            else
            {
                // A new element is appended as the parent's last child.
                element = new XElement(elementName);
                parentElement.Add(element);
            }

            return element;
        }

        public static XElement FindElement(this XElement parentElement, string elementName)
        {
            if (parentElement.Element(elementName) != null)
            {
                return parentElement.Element(elementName);
            }

            return null;
        }
    }
}
