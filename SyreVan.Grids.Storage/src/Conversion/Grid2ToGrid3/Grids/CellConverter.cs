/*
 * Converts one cell between the Grid 2 and Grid 3 formats, in both directions. Convert maps the
 * position through the context's CoordinateConverter, then builds the cell's content. A cell at
 * the context's workspace position gets workspace content; any other cell gets content built from
 * its auto-content type, commands, caption and image. Visibility and scan block are worked out
 * last, because they depend on what content conversion reported. CreateContent can write a new
 * AutoContentType back onto the Grid 2 cell it was given. ConvertBack rebuilds a Grid 2 cell from
 * a Grid 3 cell's position, caption, style, commands and auto-content subtype.
 */
using System;
using System.Linq;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Common.Workspaces;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.WorkspaceCells;
using SyreVan.Grids.Storage.Grid3.Styles;
using GridSetStyleCollection = SyreVan.Grids.Storage.Grid3.Styles.GridSetStyleCollection;
using SyreVan.Grids.Storage.Grid2.Styles;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Common;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    public static class CellConverter
    {
        /// <summary>
        /// The X conversion takes MagnifyX so that flipped layouts place a wide cell by its far
        /// edge. With 10 columns, flipped, g2X 3 and span 2, X is 10 - (3 + 2 - 1) = 6; unflipped
        /// it is simply 3 - 1 = 2. Content is set inside the initializer, so the out flag is
        /// already set when visibility is chosen below.
        /// </summary>
        public static Grid3.Grids.Cell Convert(SyreVan.Grids.Storage.Grid2.Grids.Cell g2Cell, CellConverterContext context)
        {
            // Stays false for workspace cells, because CreateContent is not called for them.
            bool commandsCouldNotBeConvertedIntoObsoleteCommandInstances = false;
            var g3Cell = new Grid3.Grids.Cell
            {
                X = context.CoordinateConverter.ConvertX(g2Cell.X, g2Cell.MagnifyX),
                Y = context.CoordinateConverter.ConvertY(g2Cell.Y),
                Content = (g2Cell.X == context.WorkspaceX && g2Cell.Y == context.WorkspaceY) ? CreateWorkspace(context) : CreateContent(g2Cell, context, out commandsCouldNotBeConvertedIntoObsoleteCommandInstances),
                ColumnSpan = g2Cell.MagnifyX,
                RowSpan = g2Cell.MagnifyY
            };
            // Hidden takes precedence over Obsolete, and Obsolete over Shown. So a hidden cell
            // whose commands all failed to convert still ends up Hidden.
            g3Cell.Visibility = g2Cell.Hidden ? Grid3.Grids.CellVisibility.Hidden : (commandsCouldNotBeConvertedIntoObsoleteCommandInstances ? Grid3.Grids.CellVisibility.Obsolete : Grid3.Grids.CellVisibility.Shown);

            // Grid 2 allowed a scan block of 0, meaning the cell is not scanned.
            // Grid 3 enforces a minimum of 1, so check for the special case to emulate Grid 2 behaviour.
            if (g2Cell.ScanBlock == 0)
            {
                // Only cells that would otherwise be Shown become pointer-and-touch only; hidden
                // and obsolete cells keep their visibility.
                if (g3Cell.Visibility == Grid3.Grids.CellVisibility.Shown)
                {
                    g3Cell.Visibility = Grid3.Grids.CellVisibility.PointerAndTouchOnly;
                }
                // The "not scanned" meaning is now carried by the visibility, so the scan block
                // itself only needs to meet the Grid 3 minimum.
                g3Cell.ScanBlock = 1;
            }
            else
            {
                // The scan-block converter receives the already converted Grid 3 position and
                // spans, not the Grid 2 values.
                g3Cell.ScanBlock = context.ScanBlockConverter.Convert(g2Cell.ScanBlock, g3Cell.X, g3Cell.Y, g3Cell.RowSpan, g3Cell.ColumnSpan);
            }

            return g3Cell;
        }

        /// <summary>
        /// Maps the context's workspace kind, and for some kinds its state, to a Grid 3 content
        /// type and subtype. Some kinds become Workspace cells and others become LiveCell cells.
        /// </summary>
        private static Grid3.Grids.CellContentModel CreateWorkspace(CellConverterContext context)
        {
            Grid3.Grids.CellContentModel content;
            switch (context.Workspace)
            {
                case Workspace.Calculator:
                    content = new Grid3.Grids.CellContentModel(CellType.Workspace, "Calculator", null);
                    break;

                case Workspace.Internet:
                    // Only the address-bar state takes its subtype from AddressBarWorkspaceInfo;
                    // every other internet state becomes the plain web browser workspace.
                    content = (context.WorkspaceState == Grid2WorkspaceState.InternetAddressBar)
                        ? new Grid3.Grids.CellContentModel(CellType.Workspace, AddressBarWorkspaceInfo.Instance.CellSubType, null)
                        : new Grid3.Grids.CellContentModel(CellType.Workspace, "WebBrowser", null);
                    break;

                case Workspace.Contacts:
                    content = new Grid3.Grids.CellContentModel(CellType.Workspace, "Contacts", null);
                    break;

                // All three chat kinds collapse into the same Chat subtype.
                case Workspace.TextChatMessages:
                case Workspace.TextChat:
                case Workspace.SymbolChat:
                    content = new Grid3.Grids.CellContentModel(CellType.Workspace, "Chat", null);
                    break;

                case Workspace.WordProcessor:
                    content = new Grid3.Grids.CellContentModel(CellType.Workspace, "TextEditor", null);
                    break;

                case Workspace.Clock:
                    content = new Grid3.Grids.CellContentModel(CellType.LiveCell, "Clock.Analogue", null);
                    break;

                case Workspace.Email:
                    // The new and edit states become an editable Email workspace; any other email
                    // state becomes the message-list live cell.
                    content = (context.WorkspaceState == Grid2WorkspaceState.EmailNew || context.WorkspaceState == Grid2WorkspaceState.EmailEdit)
                        ? new Grid3.Grids.CellContentModel(CellType.Workspace, "Email", null)
                        : new Grid3.Grids.CellContentModel(CellType.LiveCell, "Email.Messages", null);
                    break;

                case Workspace.EnvironmentControl:
                    content = new Grid3.Grids.CellContentModel(CellType.LiveCell, "EnvironmentControl", null);
                    break;

                case Workspace.Media:
                case Workspace.Dvd:
                    content = new Grid3.Grids.CellContentModel(CellType.LiveCell, "MusicVideo", null);
                    break;

                case Workspace.Photos:
                    content = new Grid3.Grids.CellContentModel(CellType.LiveCell, "Photos", null);
                    break;

                case Workspace.WebCam:
                    content = new Grid3.Grids.CellContentModel(CellType.LiveCell, "Camera", null);
                    break;

                case Workspace.Sms:
                    // Only SmsNew gives an SMS workspace; every other SMS state shows the
                    // message-list live cell.
                    content = (context.WorkspaceState == Grid2WorkspaceState.SmsNew)
                        ? new Grid3.Grids.CellContentModel(CellType.Workspace, "Sms", null)
                        : new Grid3.Grids.CellContentModel(CellType.LiveCell, "Sms.Messages", null);
                    break;

                default:
                    // Unknown workspace kinds get a default-constructed content model, which still
                    // receives the Workspace base style below.
                    content = new Grid3.Grids.CellContentModel();
                    break;
            }
            // Set after the switch so that every branch, including default, is based on the
            // Workspace style.
            content.Style.BasedOnStyle = "Workspace";
            return content;
        }

        /// <summary>
        /// First it may infer an auto-content type from a lone next-page command. It then builds
        /// either auto-content, environment-control receiver content or ordinary
        /// caption-and-commands content. Last, it applies the converted cell style to whichever
        /// content was built. allCommandsObsolete is true only when the cell had commands and none
        /// of them survived conversion.
        /// </summary>
        private static Grid3.Grids.CellContentModel CreateContent(SyreVan.Grids.Storage.Grid2.Grids.Cell g2Cell, CellConverterContext context, out bool allCommandsObsolete)
        {
            allCommandsObsolete = false;

            Grid3.Grids.CellContentModel content;

            // The key is made from the Grid 2 coordinates, so a cell at X 3, Y 5 gives "3-5". The
            // image is converted once here and reused as the caption image below.
            var commandConverterContext = new CommandConversionContext(context, $"{g2Cell.X}-{g2Cell.Y}", GridImageConverter.Convert(g2Cell.Image, context.GridContext));

            if (g2Cell.Commands.Count() == 1 && g2Cell.Commands.Single().Id == "autocells.nextpage")
            {
                // Some users have Next/Prev buttons that are already set up to show auto-content.
                // If this has happened, we want to show the same content in the corresponding auto-content cell.
                var existingNextPageTypeParameter = AutoCellsCommandConverter.ParseAutoContentTypeParameter(g2Cell.Commands.Single().Parameters);
                if (existingNextPageTypeParameter != CellAutoContent.None)
                {
                    // Writes onto the Grid 2 cell passed in, so the check below treats it as an
                    // auto-content cell; the caller's cell object carries the new type too.
                    g2Cell.AutoContentType = existingNextPageTypeParameter;
                }
                else
                {
                    // If there is exactly one auto content type on this grid, then use it...
                    var autoContentTypes = context.GridContext.G2User.Grids[context.GridName].GridDocument.Grid.Cells.Select(c => c.AutoContentType).Distinct().Where(c => c != CellAutoContent.None).ToList();
                    if (autoContentTypes.Count() == 1)
                    {
                        g2Cell.AutoContentType = autoContentTypes.Single();
                    }
                }
            }

            if (g2Cell.AutoContentType == CellAutoContent.None)
            {
                // Check for direct-select cell
                if (g2Cell.Commands.Count() == 1 && g2Cell.Commands[0].Id == "environmentcontrol.receiver")
                {
                    // A lone receiver command becomes an auto-content cell; its caption, image and
                    // commands are not copied onto it.
                    content = new Grid3.Grids.CellContentModel(CellType.AutoContent, EnvironmentControlReceiverCommandConverter.GetAutoContentSubType(g2Cell.Commands[0]), null);
                }
                else
                {
                    content = new Grid3.Grids.CellContentModel();
                    if (content.CaptionAndImage != null)
                    {
                        content.CaptionAndImage.Caption = g2Cell.Caption ?? String.Empty;
                        content.CaptionAndImage.AudioDescription = g2Cell.Tooltip ?? String.Empty;
                        content.CaptionAndImage.Image = commandConverterContext.G2Picture;
                    }
                    if (content.Commands != null)
                    {
                        content.Commands = CommandCollectionConverter.Convert(g2Cell.Commands, commandConverterContext);
                        // For example, a cell with 2 commands that convert to an empty collection
                        // sets the flag, which makes Convert mark the cell Obsolete.
                        if (g2Cell.Commands.Any() && !content.Commands.Any())
                        {
                            allCommandsObsolete = true;
                        }
                    }
                }
            }
            else
            {
                // The lookup also takes the workspace kind into account; when it returns null, the
                // cell gets plain default content with no caption or commands.
                var autoContentTypeDefinition = AutoCellsCommandConverter.ConvertAutoContentType(g2Cell.AutoContentType, context.Workspace);
                content = autoContentTypeDefinition != null
                    ? new Grid3.Grids.CellContentModel(CellType.AutoContent, autoContentTypeDefinition.CellSubType, null)
                    : new Grid3.Grids.CellContentModel();
            }
            // Runs for every branch. The style is built from both the preset name and the cell's
            // local style, then copied onto the content's existing style.
            content.Style.CopyPropertiesFrom(CellStyleConverter.Convert(g2Cell.StylePreset, g2Cell.Style, context.GridContext)); // We may use some style from the cells
            return content;
        }


        /// <summary>
        /// Reverses Convert. The style collection, theme and grid background are needed only to
        /// rebuild the Grid 2 style. Workspace cells get no special handling here.
        /// </summary>
        public static SyreVan.Grids.Storage.Grid2.Grids.Cell ConvertBack(CoordinateConverter coordinateConverter, Grid3.Grids.Cell g3Cell, GridSetStyleCollection g3Styles, ThemeInfo g3Theme, SyreVan.Common.Color g3Background)
        {
            // There's an off-by-one difference between user coordinates (which the user
            // sees and interacts with) and internal coordinates
            var g2Cell = new SyreVan.Grids.Storage.Grid2.Grids.Cell
            {
                X = coordinateConverter.ConvertXBack(g3Cell.X, g3Cell.ColumnSpan),
                Y = coordinateConverter.ConvertYBack(g3Cell.Y),
                Hidden = (g3Cell.Visibility == Grid3.Grids.CellVisibility.Hidden),
                MagnifyX = g3Cell.ColumnSpan,
                MagnifyY = g3Cell.RowSpan,
                ScanBlock = ScanBlockConverter.ConvertBack(g3Cell.ScanBlock)
            };

            // Caption, image and tooltip are copied only when the content carries
            // caption-and-image data.
            if (g3Cell.Content.CaptionAndImage != null)
            {
                g2Cell.Caption = g3Cell.Content.CaptionAndImage.Caption;
                g2Cell.Image = GridImageConverter.ConvertBack(g3Cell.Content.CaptionAndImage.Image, null);
                g2Cell.Tooltip = g3Cell.Content.CaptionAndImage.AudioDescription;
            }

            if (g3Cell.Content.Style != null)
            {
                g2Cell.StylePreset = g3Cell.Content.Style.BasedOnStyle;
                // Can leave Style null: CellStyleConverter.ConvertBack returns null when the cell
                // has no local settings and its based-on style is not transparent.
                g2Cell.Style = CellStyleConverter.ConvertBack(g3Cell.Content.Style, g3Styles, g3Theme, g3Background);
            }

            if (g3Cell.Content.Commands != null)
            {
                g2Cell.Commands = CommandCollectionConverter.ConvertBack(g3Cell.Content.Commands);
            }

            // Only four auto-content subtypes map back; any other subtype leaves AutoContentType
            // as the new Grid 2 cell had it.
            if (g3Cell.Content.ContentType == CellType.AutoContent)
            {
                switch (g3Cell.Content.ContentSubType)
                {
                    case "Prediction":
                        g2Cell.AutoContentType = CellAutoContent.Prediction;
                        break;
                    case "WordList":
                        g2Cell.AutoContentType = CellAutoContent.WordList;
                        break;
                    case "WebBrowser.Favourites":
                        g2Cell.AutoContentType = CellAutoContent.InternetFavourites;
                        break;
                    case "WebBrowser.Links":
                        g2Cell.AutoContentType = CellAutoContent.InternetLinks;
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // Every non-auto-content cell is explicitly set to None.
                g2Cell.AutoContentType = CellAutoContent.None;
            }

            return g2Cell;
        }
    }
}
