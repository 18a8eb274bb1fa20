/*
 * Turns the Grid 2 "contact.addnew" command into the edit-contact command of the cell's workspace,
 * for either Sms or Email. It claims both Grid 3 edit-contact ids, so the helper sends those here,
 * but converting them back yields nothing.
 */
using SyreVan.Grids.Storage.Grid2;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Contacts;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    // Used by Email and SMS
    public class AddNewContactCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get { yield return "contact.addnew"; }
        }

        /// <summary>
        /// Claiming these ids keeps any other converter from registering them, because the helper
        /// throws on duplicates.
        /// </summary>
        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Email.EditContact";
                yield return "Sms.EditContact";
            }
        }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            // In any workspace other than Sms or Email, no case matches and the command is
            // dropped.
            switch (context.CellContext.Workspace)
            {
                case Workspace.Sms:
                    yield return Command.FromCommandID("Sms.EditContact");
                    break;

                case Workspace.Email:
                    yield return Command.FromCommandID("Email.EditContact");
                    break;
            }
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break; // This is a bidirectional converter. Converting them both ways is too error prone, so we just don't do it.
        }
    }
}
