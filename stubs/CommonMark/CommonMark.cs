/*
 * Stand-in for CommonMark.NET (package CommonMark.NET, not served here): its syntax tree (blocks and
 * inlines) and its parser. Parsing is handed on to the served Markdig package, whose tree is copied into
 * CommonMark.NET's shape.
 */
using System.Linq;
using CommonMark.Syntax;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using MdBlock = Markdig.Syntax.Block;
using MdInline = Markdig.Syntax.Inlines.Inline;

namespace CommonMark
{
    public static class CommonMarkConverter
    {
        public static Syntax.Block Parse(string source)
        {
            var document = new Syntax.Block(BlockTag.Document, 0);
            AddChildren(document, Markdig.Markdown.Parse(source ?? string.Empty));
            return document;
        }

        private static void AddChildren(Syntax.Block parent, ContainerBlock container)
        {
            foreach (var child in container)
            {
                var block = Convert(child);
                if (block != null)
                {
                    parent.AppendChild(block);
                }
            }
        }

        private static Syntax.Block Convert(MdBlock block)
        {
            Syntax.Block result;
            switch (block)
            {
                case HeadingBlock heading:
                    // Markdig's heading block holds both ATX and setext headings, so a setext
                    // heading is tagged AtxHeading here, where CommonMark.NET tags it
                    // SetextHeading.
                    result = new Syntax.Block(BlockTag.AtxHeading, heading.Span.Start) { HeadingLevel = heading.Level };
                    result.InlineContent = Convert(heading.Inline);
                    return result;
                case ParagraphBlock paragraph:
                    result = new Syntax.Block(BlockTag.Paragraph, paragraph.Span.Start);
                    result.InlineContent = Convert(paragraph.Inline);
                    return result;
                case QuoteBlock quote:
                    result = new Syntax.Block(BlockTag.BlockQuote, quote.Span.Start);
                    AddChildren(result, quote);
                    return result;
                case ListBlock list:
                    // Whether the list is ordered or bulleted is not kept, unlike CommonMark.NET's
                    // list data.
                    result = new Syntax.Block(BlockTag.List, list.Span.Start);
                    AddChildren(result, list);
                    return result;
                case ListItemBlock item:
                    result = new Syntax.Block(BlockTag.ListItem, item.Span.Start);
                    AddChildren(result, item);
                    return result;
                case ThematicBreakBlock thematicBreak:
                    return new Syntax.Block(BlockTag.ThematicBreak, thematicBreak.Span.Start);
                case CodeBlock code:
                    return new Syntax.Block(code is FencedCodeBlock ? BlockTag.FencedCode : BlockTag.IndentedCode, code.Span.Start)
                    {
                        StringContent = string.Join("\n", code.Lines.Lines.Take(code.Lines.Count).Select(l => l.ToString()))
                    };
                // Any other container, nested or not, is tagged Document here, a tag
                // CommonMark.NET gives only to the root.
                case ContainerBlock container:
                    result = new Syntax.Block(BlockTag.Document, container.Span.Start);
                    AddChildren(result, container);
                    return result;
                // Leaf blocks not matched above, such as Markdig's HTML blocks, are dropped, where
                // CommonMark.NET keeps them as HtmlBlock.
                default:
                    return null;
            }
        }

        private static Syntax.Inline Convert(ContainerInline container)
        {
            Syntax.Inline first = null, last = null;
            for (var inline = container?.FirstChild; inline != null; inline = inline.NextSibling)
            {
                var converted = Convert(inline);
                if (converted == null)
                {
                    continue;
                }
                if (first == null)
                {
                    first = converted;
                }
                else
                {
                    last.NextSibling = converted;
                }
                last = converted;
            }
            return first;
        }

        private static Syntax.Inline Convert(MdInline inline)
        {
            switch (inline)
            {
                case LiteralInline literal:
                    return new Syntax.Inline(literal.Content.ToString());
                case CodeInline code:
                    return new Syntax.Inline(InlineTag.Code) { LiteralContent = code.Content };
                case LineBreakInline lineBreak:
                    return new Syntax.Inline(lineBreak.IsHard ? InlineTag.LineBreak : InlineTag.SoftBreak);
                case HtmlInline html:
                    return new Syntax.Inline(InlineTag.RawHtml) { LiteralContent = html.Tag };
                case EmphasisInline emphasis:
                    return new Syntax.Inline(emphasis.DelimiterCount >= 2 ? InlineTag.Strong : InlineTag.Emphasis) { FirstChild = Convert((ContainerInline)emphasis) };
                case LinkInline link:
                    return new Syntax.Inline(link.IsImage ? InlineTag.Image : InlineTag.Link) { TargetUrl = link.Url, LiteralContent = link.Title, FirstChild = Convert((ContainerInline)link) };
                case ContainerInline container:
                    return Convert(container);
                // Markdig's autolinks and HTML entities are leaf inlines that land here and are
                // dropped, where CommonMark.NET gives a link and the decoded text.
                default:
                    return null;
            }
        }
    }
}

namespace CommonMark.Syntax
{
    public enum BlockTag
    {
        Document,
        BlockQuote,
        List,
        ListItem,
        FencedCode,
        IndentedCode,
        HtmlBlock,
        Paragraph,
        AtxHeading,
        SetextHeading,
        ThematicBreak,
        ReferenceDefinition,
    }

    public enum InlineTag
    {
        String,
        SoftBreak,
        LineBreak,
        Code,
        RawHtml,
        Emphasis,
        Strong,
        Link,
        Image,
        Strikethrough,
    }

    /// <summary>A block of a Markdown document: its children are linked through FirstChild and NextSibling.</summary>
    public class Block
    {
        public Block(BlockTag tag, int sourcePosition)
        {
            Tag = tag;
            SourcePosition = sourcePosition;
        }

        public BlockTag Tag { get; set; }

        public int SourcePosition { get; set; }

        public int HeadingLevel { get; set; }

        public string StringContent { get; set; }

        public Block Parent { get; set; }

        public Block FirstChild { get; set; }

        public Block LastChild { get; set; }

        public Block NextSibling { get; set; }

        public Inline InlineContent { get; set; }

        internal void AppendChild(Block child)
        {
            child.Parent = this;
            if (FirstChild == null)
            {
                FirstChild = child;
            }
            else
            {
                LastChild.NextSibling = child;
            }
            LastChild = child;
        }
    }

    /// <summary>An inline element of a block: text, emphasis, a link...; its children link through FirstChild and NextSibling.</summary>
    public class Inline
    {
        public Inline()
        {
        }

        public Inline(string content)
        {
            Tag = InlineTag.String;
            LiteralContent = content;
        }

        public Inline(InlineTag tag)
        {
            Tag = tag;
        }

        public InlineTag Tag { get; set; }

        public string LiteralContent { get; set; }

        public string TargetUrl { get; set; }

        public Inline FirstChild { get; set; }

        public Inline NextSibling { get; set; }
    }
}
