/*
 * Converts the Grid2 delete commands into a Grid3 delete command. The result is chosen by the
 * workspace of the cell being converted, not by the G2 id. Reverse conversion produces nothing.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class GenericActionDeleteCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "action.delete";
                yield return "chat.delete";
                yield return "contacts.delete";
                yield return "email.delete";
                yield return "sms.delete";
                yield return "symbolchat.delete";
                yield return "text.delete";
            }
        }

        /// <summary>
        /// Lists each Grid3 id OnConvert can produce, one per handled workspace. ConvertBack
        /// accepts these ids but returns nothing.
        /// </summary>
        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Contacts.Delete";
                yield return "Email.Delete";
                yield return "Sms.Delete";
                yield return "TextEditor.Delete";
            }
        }

        /// <summary>
        /// Yields at most one command.
        /// </summary>
        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, [NotNull] CommandConversionContext context)
        {
            // Every G2 id in the list gives the same result for a given workspace; for example,
            // "text.delete" in the Sms workspace yields "Sms.Delete". Workspaces without a case
            // here yield no command, whichever delete id was given.
            switch (context.CellContext.Workspace)
            {
                case Workspace.Contacts:
                    yield return Command.FromCommandID("Contacts.Delete");
                    break;
                case Workspace.Sms:
                    yield return Command.FromCommandID("Sms.Delete");
                    break;
                case Workspace.Email:
                    yield return Command.FromCommandID("Email.Delete");
                    break;
                case Workspace.WordProcessor:
                    yield return Command.FromCommandID("TextEditor.Delete");
                    break;
            }
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
