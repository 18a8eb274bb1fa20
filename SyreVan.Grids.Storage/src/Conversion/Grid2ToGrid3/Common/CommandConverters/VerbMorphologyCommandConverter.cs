/*
 * Converts the Grid 2 "type.conjugatenow" command into a Grid 3 Verbs.Morphology command,
 * translating parameter 1, a verb form index, into verb part, person, number, aspect, time and
 * participle settings. The mapping exists only for English; for any other startup language, or
 * when parameter 1 is missing, the command is produced with no verb settings. No reverse
 * conversion is done.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class VerbMorphologyCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "type.conjugatenow";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "Verbs.Morphology";
            }
        }

        /// <summary>
        /// Yields exactly one command whether or not its parameters could be converted.
        /// </summary>
        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            var g3Command = Command.FromCommandID("Verbs.Morphology");

            ConvertParameters(g2Command.Parameters, context, g3Command);

            yield return g3Command;
        }

        /// <summary>
        /// Grid 3 commands of this kind produce no Grid 2 commands.
        /// </summary>
        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }

        private static void ConvertParameters(IReadOnlyDictionary<int, CommandParameter> g2CommandParameters, CommandConversionContext context, Command g3Command)
        {
            // Without parameter 1 the command keeps whatever defaults Command.FromCommandID gave
            // it.
            if (!g2CommandParameters.ContainsKey(1)) return;

            var g2Index = g2CommandParameters[1].Value;

            // Start as Unknown with every setting null; the mapping only fills the settings that
            // apply to the chosen form.
            var g3Part = Text.TextProcessing.Grammar.VerbPart.Unknown;
            string g3Person = null;
            string g3Number = null;
            string g3Aspect = null;
            string g3Time = null;
            string g3ParticipleType = null;

            // The language comes from the Grid 2 user's startup settings reached through the cell
            // and grid contexts.
            if (context.CellContext.GridContext.G2User.UserSettings.Startup.Language == "English")
            {
                ConvertEnglish(g2Index, ref g3Part, ref g3Person, ref g3Number, ref g3Aspect, ref g3Time, ref g3ParticipleType);
            }
            else
            {
                return;
            }

            // Null settings are passed through too, so forms such as past simple leave person and
            // number unset.
            VerbDataCommandDefinitionBase.SetVerbPart(g3Command.Parameters, g3Part);
            VerbDataCommandDefinitionBase.SetPerson(g3Command.Parameters, g3Person);
            VerbDataCommandDefinitionBase.SetNumber(g3Command.Parameters, g3Number);
            VerbDataCommandDefinitionBase.SetAspect(g3Command.Parameters, g3Aspect);
            VerbDataCommandDefinitionBase.SetTime(g3Command.Parameters, g3Time);
            VerbDataCommandDefinitionBase.SetParticiple(g3Command.Parameters, g3ParticipleType);
        }

        private static void ConvertEnglish(string g2Index, ref Text.TextProcessing.Grammar.VerbPart g3Part, ref string g3Person, ref string g3Number, ref string g3Aspect, ref string g3Time, ref string g3ParticipleType)
        {
            // Example: "2" gives Finite, third person, singular, present; "5" gives Finite and
            // past only. Indices outside "0" to "6" match no case and leave Unknown with all
            // settings null, the same as "0". Aspect is never set by any case.
            switch (g2Index)
            {
                // Unknown
                case "0":
                    g3Part = Text.TextProcessing.Grammar.VerbPart.Unknown;
                    break;

                // Present Simple First Person
                case "1":
                    g3Part = Text.TextProcessing.Grammar.VerbPart.Finite;
                    g3Person = "first";
                    g3Number = "singular";
                    g3Time = "present";
                    break;

                // Present Simple Third Person
                case "2":
                    g3Part = Text.TextProcessing.Grammar.VerbPart.Finite;
                    g3Person = "third";
                    g3Number = "singular";
                    g3Time = "present";
                    break;

                // Present Simple Second Person
                case "3":
                    g3Part = Text.TextProcessing.Grammar.VerbPart.Finite;
                    g3Person = "second";
                    g3Number = "singular";
                    g3Time = "present";
                    break;

                // Present Participle
                case "4":
                    g3Part = Text.TextProcessing.Grammar.VerbPart.Participle;
                    g3ParticipleType = "presentparticiple";
                    break;

                // Past Simple
                case "5":
                    g3Part = Text.TextProcessing.Grammar.VerbPart.Finite;
                    g3Time = "past";
                    break;

                // Past Participle
                case "6":
                    g3Part = Text.TextProcessing.Grammar.VerbPart.Participle;
                    g3ParticipleType = "pastparticiple";
                    break;
            }
        }
    }
}
