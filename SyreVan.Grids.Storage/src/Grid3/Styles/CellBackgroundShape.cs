/*
 * Lists the cell background shapes a style can use, with translated labels for the first eleven.
 */
using System.Xml.Serialization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Styles;

public enum CellBackgroundShape
{
    /// <summary>
    /// XmlEnum makes XmlSerializer write and read these members as the digit strings 0 to 10 rather
    /// than their names.
    /// </summary>
    [XmlEnum("0"), Translate("Rectangle", "Shapes")]
    Rectangle = 0,
    [XmlEnum("1"), Translate("Rounded rectangle", "Shapes")]
    RoundedRectangle = 1,
    [XmlEnum("2"), Translate("Folded corner", "Shapes")]
    FoldedCorner = 2,
    [XmlEnum("3"), Translate("Octagon", "Shapes")]
    Octagon = 3,
    [XmlEnum("4"), Translate("Folder", "Shapes")]
    Folder = 4,
    [XmlEnum("5"), Translate("Ellipse", "Shapes")]
    Ellipse = 5,
    [XmlEnum("6"), Translate("Speech bubble", "Shapes")]
    SpeechBubble = 6,
    [XmlEnum("7"), Translate("Thought bubble", "Shapes")]
    ThoughtBubble = 7,
    [XmlEnum("8"), Translate("Star", "Shapes")]
    Star = 8,
    [XmlEnum("9"), Translate("Circle", "Shapes")]
    Circle = 9,
    [XmlEnum("10"), Translate("Coloured corner", "Shapes")]
    ColouredCorner = 10,
    AudioDescriptionShapeColumn = 11,
    AudioDescriptionShapeRow = 12,
    /// <summary>
    /// Members after None take one more than the member before them, so Column is 14 through
    /// TwoDots at 21; the rest are aliases of earlier shapes.
    /// </summary>
    None = 13, Column, Emboss, FourDots, Frame, RoundedOneCorner, Tabs, ThreeDots, TwoDots, Circular = Circle, Rounded = RoundedRectangle, UniformRounded = RoundedRectangle, Square = Rectangle,
    NoShape = None, ForegroundWidth = Rectangle
}
