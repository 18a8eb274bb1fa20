/*
 * Extension-method forms of StringTranslator and EnumTranslator, each handing its arguments
 * straight on.
 */
using System;

namespace SyreVan.Translation
{
    public static class TranslationExtensions
    {
        public static string T(this string text, string group = null, string context = null, string language = null)
        {
            return StringTranslator.T(text, group, context, language);
        }

        /// <summary>Translates a text in the group named after the owner's type.</summary>
        public static string T(this object owner, string text)
        {
            // The group is the runtime type's short name, so a derived class uses its own name,
            // not its base class's.
            return StringTranslator.T(text, owner.GetType().Name);
        }

        public static string GetPlural(this string format, params object[] args)
        {
            return StringTranslator.GetPlural(format, args);
        }

        public static string GetTranslation(this Enum value)
        {
            return EnumTranslator.GetTranslation(value);
        }
    }
}
