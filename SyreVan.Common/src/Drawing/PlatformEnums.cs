/*
 * Holds the enumerations for text layout, pen strokes, fill rules and geometry combination that
 * the drawing types use and store.
 */
namespace SyreVan.Drawing
{
    public enum PlatformFlowDirection
    {
        LeftToRight,
        RightToLeft,
    }

    public enum PlatformFontStyle
    {
        Normal,
        Italic,
    }

    public enum PlatformFontWeight
    {
        Normal,
        Bold,
    }

    public enum PlatformTextAlignment
    {
        Left,
        Right,
        Center,
        Justify,
    }

    public enum PlatformTextDecoration
    {
        None,
        Underline,
    }

    public enum PlatformPenLineCap
    {
        Flat,
        Square,
        Round,
    }

    public enum PlatformPenLineJoin
    {
        Miter,
        Bevel,
        Round,
    }

    public enum PlatformFillRule
    {
        EvenOdd,
        NonZero,
        /// <summary>
        /// Nonzero is an alias with the same value as NonZero, so either spelling gives one fill
        /// rule and one "F1" in path markup.
        /// </summary>
        Nonzero = NonZero,
    }

    public enum PlatformGeometryCombineMode
    {
        Union,
        Intersect,
        Xor,
        Exclude,
    }
}
