using System;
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
            var attribute = value.GetType().GetField(value.ToString())?.GetCustomAttribute<TranslateAttribute>();
            return attribute == null ? value.ToString() : StringTranslator.T(attribute.Text, attribute.Group, null, language);
        }

        public static string GetTranslation<T>(T value, string language) where T : Enum
        {
            return GetTranslation((Enum)value, language);
        }
    }
}
