using System;

namespace SyreVan.Translation
{
    /// <summary>The source text, and its group, that an enum member is shown as.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Enum)]
    public sealed class TranslateAttribute : Attribute
    {
        public TranslateAttribute(string text, string context = null)
        {
            Text = text;
            Group = context;
        }

        public string Text { get; }

        public string Group { get; }
    }
}
