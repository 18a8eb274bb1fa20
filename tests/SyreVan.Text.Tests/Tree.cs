/*
 * Turns a text tree into a one-line string, so tests can compare document structures as plain
 * text. It recurses into children and writes runs with their text and symbol runs with a star when
 * a symbol is set.
 */
using System.Linq;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Text.Tests
{
    /// <summary>Writes a text tree compactly: d[p[s[r(hello)] s*[r( )]]]; a star marks a symbol.</summary>
    internal static class Tree
    {
        public static string Dump(TextBase textBase)
        {
            switch (textBase)
            {
                case TextRun run:
                    return "r(" + run.Text + ")";
                case SymbolRun symbolRun:
                    // The star appears only when Symbol is non-null, so a symbol run that only
                    // holds text prints as "s[...]".
                    return "s" + (symbolRun.Symbol != null ? "*" : "") + "[" + string.Join(" ", symbolRun.Children.Select(Dump)) + "]";
                case Paragraph paragraph:
                    return "p[" + string.Join(" ", paragraph.Children.Select(Dump)) + "]";
                default:
                    // Any other node is written as the lower-cased first letter of its type name,
                    // so a type named Document prints as "d[...]".
                    return textBase.GetType().Name.Substring(0, 1).ToLower() + "[" + string.Join(" ", textBase.Children.Select(Dump)) + "]";
            }
        }
    }
}
