/*
 * Turns the Grid 2 primary and secondary speech voice commands into the Grid 3 public and private
 * change-voice commands. The Grid 2 voice name is translated to a Grid 3 voice id through the
 * sound import service. It claims two Grid 3 ids, but converting them back yields nothing.
 */
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Grids.Storage.PlugIns.SpeechPrivate;
using SyreVan.Grids.Storage.Services;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class ChangeVoiceCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "primaryspeech.voice";
                yield return "secondaryspeech.voice";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Speech.ChangeSpeechVoice";
                yield return "Speech.ChangeAuditoryVoice";
            }
        }

        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            var g2VoiceName = g2Command.Parameters.ContainsKey(1) ? g2Command.Parameters[1].Value : null;

            CommandDefinition g3Command;

            // Only "primaryspeech.voice" picks the public voice. Any other id, including
            // "secondaryspeech.voice", falls to the private one.
            switch (g2Command.Id)
            {
                case "primaryspeech.voice":
                    g3Command = ChangePublicVoiceCommandDefinition.Instance;
                    break;

                default:
                    g3Command = ChangePrivateVoiceCommandDefinition.Instance;
                    break;
            }

            var g3CommandInstance = new Command(g3Command);
            // With no parameter 1, the command carries no voice at all.
            if (g2VoiceName != null)
            {
                // A new service instance is created on each call. A name it cannot resolve gives
                // null, which becomes an empty string, so the voice is still set, to empty.
                var g3VoiceId = ServiceProvider.CreateService<ISoundImportService>()
                    .GetGrid3VoiceId(g2VoiceName) ?? string.Empty;

                ChangeVoiceCommandDefinitionBase.SetVoice(g3CommandInstance.Parameters, g3VoiceId);
            }

            yield return g3CommandInstance;
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break; // This is a bidirectional converter. Converting them both ways is too error prone, so we just don't do it.
        }
    }
}
