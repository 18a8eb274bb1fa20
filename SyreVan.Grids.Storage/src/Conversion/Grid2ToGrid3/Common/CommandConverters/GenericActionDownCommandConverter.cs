/*
 * Converts the Grid2 "down" commands into a Grid3 next or scroll-down command. The result is
 * chosen by the cell's workspace rather than by the G2 id. Reverse conversion produces nothing.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class GenericActionDownCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "action.down";
                yield return "browser.down";
                yield return "chat.down";
                yield return "contacts.down";
                yield return "email.down";
                yield return "media.down";
                yield return "skype.down";
                yield return "sms.down";
                yield return "symbolchat.down";
                yield return "text.down";
            }
        }

        /// <summary>
        /// Each id matches one case in OnConvert. ConvertBack accepts these ids but yields nothing.
        /// </summary>
        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "WebBrowser.ScrollDown";
                yield return "Email.Next";
                yield return "Sms.Next";
                yield return "TextEditor.Next";
            }
        }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, [NotNull] CommandConversionContext context)
        {
            // "skype.down" in the Email workspace yields "Email.Next", and "browser.down" in the
            // WordProcessor workspace yields "TextEditor.Next". Any workspace without a case,
            // Contacts included, yields no command.
            switch (context.CellContext.Workspace)
            {
                case Workspace.Sms:
                    yield return Command.FromCommandID("Sms.Next");
                    break;
                case Workspace.Internet:
                    yield return Command.FromCommandID("WebBrowser.ScrollDown");
                    break;
                case Workspace.Email:
                    yield return Command.FromCommandID("Email.Next");
                    break;
                case Workspace.WordProcessor:
                    yield return Command.FromCommandID("TextEditor.Next");
                    break;
            }
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
