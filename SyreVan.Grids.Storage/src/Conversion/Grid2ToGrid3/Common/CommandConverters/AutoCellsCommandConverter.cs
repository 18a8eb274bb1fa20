/*
 * Converts Grid 2 auto-cell paging commands ("autocells.nextpage" and "autocells.previouspage")
 * into the Grid 3 page command of the matching auto-content type, and back. Parameter 1 of the
 * Grid 2 command holds the auto-content type as an integer. Mappings turns that type into a Grid 3
 * auto-content definition, whose page command gets a Next or Previous direction. ReverseMappings
 * goes from the Grid 3 command id back to the integer type, and the page direction picks the Grid
 * 2 id.
 */
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Contacts;
using SyreVan.Grids.Storage.PlugIns.Contacts.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Grids.Storage.PlugIns.Prediction.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Sms;
using SyreVan.Grids.Storage.PlugIns.Sms.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AutoContentCells;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class AutoCellsCommandConverter : CommandConverter
    {
        /// <summary>
        /// SavedPhrases and WordList both map to WordListAutoContentInfo. The reverse table only
        /// yields WordList, so SavedPhrases is not restored on the way back. Each value is a
        /// function because the result can depend on the workspace.
        /// </summary>
        private static readonly Dictionary<CellAutoContent, Func<Workspace, AutoContentInfoDefinitionBase>> Mappings = new Dictionary<CellAutoContent, Func<Workspace, AutoContentInfoDefinitionBase>>
        {
            { CellAutoContent.SavedPhrases, workspace => WordListAutoContentInfo.Instance },
            { CellAutoContent.WordList, workspace => WordListAutoContentInfo.Instance },
            { CellAutoContent.Prediction, workspace => PredictionAutoContentInfo.Instance },
            { CellAutoContent.InternetFavourites, workspace => FavouritesAutoContentInfo.Instance },
            { CellAutoContent.InternetLinks, workspace => LinksAutoContentInfo.Instance },
            {
                CellAutoContent.Contacts, workspace =>
                {
                    // The Sms workspace gets its own contacts definition, and every other
                    // workspace shares ContactsAutoContentInfo.
                    switch (workspace)
                    {
                        case Workspace.Sms:
                            return SmsContactsAutoContentInfo.Instance;
                        default:
                            return ContactsAutoContentInfo.Instance;
                    }
                }
            },
        };

        /// <summary>
        /// Four contact page ids from different workspaces all map back to Contacts, so the
        /// workspace is lost when converting back.
        /// </summary>
        private static readonly Dictionary<string, CellAutoContent> ReverseMappings = new Dictionary<string, CellAutoContent>
        {
            { "Prediction.MoreWords", CellAutoContent.WordList },
            { "Prediction.MorePredictions", CellAutoContent.Prediction },
            { "WebBrowser.MoreFavourites", CellAutoContent.InternetFavourites },
            { "WebBrowser.MoreLinks", CellAutoContent.InternetLinks },
            { "Contacts.MoreContacts", CellAutoContent.Contacts },
            { "Sms.MoreContacts", CellAutoContent.Contacts },
            { "Phone.MoreContacts", CellAutoContent.Contacts },
            { "Email.MoreContacts", CellAutoContent.Contacts },
        };

        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "autocells.nextpage";
                yield return "autocells.previouspage";
            }
        }

        /// <summary>
        /// Exposes the reverse table's keys, so the helper only dispatches ids that OnConvertBack
        /// can look up.
        /// </summary>
        public override IEnumerable<string> G3CommandIds
        {
            get { return ReverseMappings.Keys; }
        }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            // A type with no Mappings entry gives null, and then no command is yielded.
            var g3AutoContentInfoDefinition = ConvertAutoContentType(ParseAutoContentTypeParameter(g2Command.Parameters), context.CellContext.Workspace);
            if (g3AutoContentInfoDefinition != null)
            {
                var g3Command = Command.FromCommandID(g3AutoContentInfoDefinition.PageCommandDefinition.ID);
                // The direction is chosen from the Grid 2 id. Any other id yields nothing.
                if (g2Command.Id == "autocells.nextpage")
                {
                    AutoContentPageCommandDefinition.SetPageDirection(g3Command.Parameters, AutoContentPageDirection.Next);
                    yield return g3Command;
                }
                else if (g2Command.Id == "autocells.previouspage")
                {
                    AutoContentPageCommandDefinition.SetPageDirection(g3Command.Parameters, AutoContentPageDirection.Previous);
                    yield return g3Command;
                }
            }
        }

        /// <summary>
        /// Returns None when parameter 1 is missing or not an integer. A parsed integer is cast to
        /// the enum without a range check, so "99" becomes (CellAutoContent)99, which then has no
        /// mapping.
        /// </summary>
        internal static CellAutoContent ParseAutoContentTypeParameter(IReadOnlyDictionary<int, CommandParameter> g2CommandParameters)
        {
            if (g2CommandParameters.ContainsKey(1))
            {
                var autoContentTypeInt = 0;
                if (int.TryParse(g2CommandParameters[1].Value, out autoContentTypeInt))
                {
                    return (CellAutoContent)autoContentTypeInt;
                }
            }
            return CellAutoContent.None;
        }

        /// <summary>
        /// Returns null for any type not in Mappings, and callers treat that as nothing to convert.
        /// </summary>
        internal static AutoContentInfoDefinitionBase ConvertAutoContentType(CellAutoContent g2AutoContentType, Workspace workspace)
        {
            Func<Workspace, AutoContentInfoDefinitionBase> output;
            if (Mappings.TryGetValue(g2AutoContentType, out output))
            {
                return output.Invoke(workspace);
            }

            return null;
        }

        /// <summary>
        /// Parameter 1 gets the numeric value of the mapped type. For example, "Sms.MoreContacts"
        /// gives the integer of Contacts as a string.
        /// </summary>
        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            var g2Command = new Grid2.Common.Command();
            g2Command.Parameters[1] = new CommandParameter(((int)ReverseMappings[g3Command.Id]).ToString());
            // A page direction other than Next or Previous yields no Grid 2 command.
            var autoContentType = AutoContentPageCommandDefinition.GetPageDirection(g3Command.Parameters);
            if (autoContentType == AutoContentPageDirection.Next)
            {
                g2Command.Id = "autocells.nextpage";
                yield return g2Command;
            }
            else if (autoContentType == AutoContentPageDirection.Previous)
            {
                g2Command.Id = "autocells.previouspage";
                yield return g2Command;
            }
        }
    }
}
