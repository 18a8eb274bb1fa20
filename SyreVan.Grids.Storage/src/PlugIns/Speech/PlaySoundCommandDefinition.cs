/*
 * Describes the single play-sound command, which plays a sound file saved as part of the grid set.
 * PlayEmbeddedFileCommandDefinitionBase provides the embedded-file handling. This class selects
 * the Sounds file filter, the Recordings category, the texts, a platform-dependent really-useful
 * order, and a wait parameter defaulting to SynchronousProlongedActivation.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Speech
{
    public class PlaySoundCommandDefinition : PlayEmbeddedFileCommandDefinitionBase
	{
        private static PlaySoundCommandDefinition _instance;
        public static PlaySoundCommandDefinition Instance
        {
            get
            {
                // Lazily created on first access and shared afterwards; the private constructor
                // makes this the only way to get one.
                return _instance ?? (_instance = new PlaySoundCommandDefinition());
            }
        }

        public override string ID
        {
            get
            {
                return "SpeechPlaySound";
            }
        }

        public override string DisplayName
        {
            get
            {
                return StringTranslator.T("Play sound", "Speech");
            }
        }

        public override string DisplayQuickName
        {
            get
            {
                return StringTranslator.T("Play a recording", "Speech");
            }
        }

        public override string DisplayShortDescription
        {
            get
            {
                return StringTranslator.T("Play a sound file", "Speech");
            }
        }

        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T("Play a sound file.  The file will be saved as part of the grid set.\n\nThis does not use the Music/video cell.", "Speech");
            }
        }

        public override bool IsValidAutoRepeatCommand
        {
            get
            {
                return true;
            }
        }

        public override CommandCategory Category
        {
            get
            {
                return CommandCategories.Recordings;
            }
        }

        public override int? ReallyUsefulSortOrder
        {
            get
            {
                // Windows gets null, so the command has no really-useful position there; every
                // other platform gets position 1.
                if (PlatformUtility.PlatformType == PlatformType.Windows)
                {
                    return null;
                }
                else
                {
                    return 1;
                }
            }
        }

        public override ExternalFileType FileFilter
        {
            get
            {
                // Restricts the file chosen for this command to the Sounds type.
                return ExternalFileType.Sounds;
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "play.wmf";
        }

        protected sealed override IEnumerable<ParameterDefinition> EmbeddedFileParameterDefinitions
        {
            get
            {
                // The only extra parameter, keyed by WaitParameterKey from the base class. Its
                // default, SynchronousProlongedActivation, differs from the
                // SynchronousSingleActivationNonBlocking default used by
                // SpeakNowCommandDefinitionBase.
                yield return new WaitParameterDefinition(WaitParameterKey, CommandExecutionType.SynchronousProlongedActivation);
            }
        }

        public override bool IsValidGridCommand
        {
            get
            {
                // Allowed as a grid command, whereas ReadCellCommandDefinition returns false for
                // the same flag.
                return true;
            }
        }

        private PlaySoundCommandDefinition()
        {
        }
	}
}
