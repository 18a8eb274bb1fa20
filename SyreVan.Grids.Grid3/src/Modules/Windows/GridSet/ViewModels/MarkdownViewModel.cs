/*
 * Models rich text as CommonMark blocks for display. MarkdownText parses or wraps a string, and
 * its subclasses add a clickable link, a run that joins several pieces into one line, and a
 * heading that owns child items. Plain and bold text skip the parser and get a one-paragraph
 * document built by hand, while Full parses the input as CommonMark. Format splits a template with
 * single-digit placeholders into a sequence of plain pieces and the supplied arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using CommonMark;
using CommonMark.Syntax;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

public class MarkdownText
{
    private readonly string _text;

    public MarkdownText(string text, bool showBullet = true, TextParsingOptions textParsingOptions = TextParsingOptions.None)
    {
        _text = text;
        ShowBullet = showBullet;

        switch (textParsingOptions)
        {
            case TextParsingOptions.Bold:
            case TextParsingOptions.None:
                // Bold, and its alias Emphasis, wraps the text in a Strong inline; None keeps it
                // as one plain inline, so Markdown characters are shown as typed.
                MarkdownBlock = CreateDocument(_text, textParsingOptions == TextParsingOptions.Bold);
                break;

            case TextParsingOptions.Full:
                MarkdownBlock = CommonMarkConverter.Parse(_text);

                // When the document holds exactly one block with exactly one inline, that inline's
                // literal is set back to the raw input, so the shown text matches the input string
                // rather than the parser's version of it.
                if (
                    MarkdownBlock.FirstChild == MarkdownBlock.LastChild &&
                    MarkdownBlock.FirstChild?.InlineContent != null &&
                    MarkdownBlock.FirstChild?.InlineContent?.NextSibling == null
                )
                {
                    MarkdownBlock.FirstChild.InlineContent.LiteralContent = _text;
                }

                break;
        }
    }


    public bool ShowBullet { get; set; }
    public Block MarkdownBlock { get; }

    // Agregated handling was too difficult, so just create single block with a single inline
    private static Block CreateDocument(string literalText, bool embolden)
    {
        // Builds Document, then Paragraph, then the inline (or Strong around it); here paragraph
        // refers to the document block and doc to the paragraph block.
        var inline = new Inline(literalText);
        var document = new Block(BlockTag.Document, 0);
        var paragraph = document;
        var doc = new Block(BlockTag.Paragraph, 0);
        var par = doc;

        par.InlineContent = embolden
            ? new Inline(InlineTag.Strong) { FirstChild = inline }
            : inline;

        paragraph.FirstChild = doc;

        return document;
    }

    public override string ToString()
    {
        return _text;
    }

    public enum TextParsingOptions
    {
        None = 0,
        Bold,
        Full,
        Emphasis = Bold
    }


    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    [SuppressMessage("ReSharper", "LoopCanBeConvertedToQuery")]
    public static IEnumerable<MarkdownText> Format(string input, params MarkdownText[] args)
    {
        // Only a brace, one digit and a brace count as a placeholder, so {10} is not matched; the
        // count check compares placeholders with arguments, so {0}{0} needs two arguments even
        // though only args[0] is used.
        List<Match> matches = Regex.Matches(input, "{[0-9]}").OfType<Match>().ToList();

        // The method is an iterator, so this exception is raised when the result is first
        // enumerated, not when Format is called.
        if (matches.Count != args.Count())
            throw new FormatException("Argument count mismatch");

        // With no placeholders the whole input is returned as one unbulleted piece and the loop
        // below does not run.
        if (!matches.Any())
            yield return new MarkdownText(input, true){
                ShowBullet = false
            };


        int index = 0;

        // For "Press {0} then {1}." with arguments A and B this yields "Press ", A, " then ", B
        // and "."; empty stretches, such as between adjacent placeholders, are skipped, and
        // literal pieces have no bullet.
        foreach (var match in matches)
        {
            if (ParseText(input, index, match.Index, out var text))
                yield return text;

            // The digit inside the braces picks the argument, so arguments can appear out of order
            // or more than once.
            yield return args[int.Parse(match.Value.Substring(1, 1))];

            index = match.Index + match.Value.Length;

            if (match == matches.Last() && ParseText(input, index, input.Length, out var trailingText))
                yield return trailingText;
        }
    }

    private static bool ParseText(string input, int start, int end, out MarkdownText markdownText)
    {
        // An empty span gives a null piece and a false result.
        string text = end > start ? input.Substring(start, end - start) : null;
        markdownText = !string.IsNullOrEmpty(text) ? new MarkdownText(text){ShowBullet = false} : null;
        return markdownText != null;
    }
}

public class MarkdownLink : MarkdownText
{
    public MarkdownLink(string text, string url, Action navigationAction = null, bool showBullet = true) : base(text, showBullet, TextParsingOptions.None)
    {
        Url = url;
        // The default action reads Url when it runs and opens it with the registered URL opener; a
        // supplied action replaces it entirely.
        navigationAction ??= () => ServiceContainer.GlobalInstance.GetService<IUrlOpener>().OpenUrl(Url);

        NavigateCommand = new RelayCommand(navigationAction);
        NavigateCommand.IsEnabled = true;
    }

    public RelayCommand NavigateCommand { get; }
    public string Url { get; }
}

public class MarkdownTextRun : MarkdownText
{
    /// <summary>
    /// The run's own text is its items' raw strings joined with nothing between them and treated as
    /// plain text; the items themselves are kept for rendering.
    /// </summary>
    public MarkdownTextRun(params MarkdownText[] items) : base(string.Join(string.Empty, items.Select(i => i.ToString())))
    {
        Items = new List<MarkdownText>(items);
    }

    public List<MarkdownText> Items { get; }
}

public class MarkdownHeading : MarkdownText
{
    /// <summary>
    /// The heading text is plain and bulleted by default, and the items are kept with it as its
    /// children.
    /// </summary>
    public MarkdownHeading(string text, params MarkdownText[] items) : base(text)
    {
        Items = new List<MarkdownText>(items);
    }

    public List<MarkdownText> Items { get; }
}
