using System;
using System.Linq;
using System.Reflection;

namespace SyreVan.Translation
{
    /// <summary>Shows an enum member by the text of its <see cref="TranslateAttribute"/>, else by name.</summary>
    public static class EnumTranslator
    {
        public static string GetTranslation(Enum value, string language = null)
        {
            if (value == null)
            {
                return null;
            }
            // A value with aliases is shown as its first declared member.
            var field = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => Equals(f.GetValue(null), value));
            var attribute = field?.GetCustomAttribute<TranslateAttribute>();
            return attribute == null ? field?.Name ?? value.ToString() : StringTranslator.T(attribute.Text, attribute.Group, null, language);
        }

        /// <summary>For a value known only as a struct type parameter.</summary>
        public static string GetTranslation<T>(T value) where T : struct
        {
            return GetTranslation((Enum)(object)value);
        }

        public static string GetTranslation<T>(T value, string language) where T : Enum
        {
            return GetTranslation((Enum)value, language);
        }
    }
}
