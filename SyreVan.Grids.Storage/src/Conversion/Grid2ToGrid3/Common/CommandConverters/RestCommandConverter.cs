/*
 * Turns a Grid 2 "mouse.restdwell" command into one of several Grid 3 rest commands, chosen by the
 * value of its first parameter. Converting back yields nothing, so G3CommandIds only lists the
 * Grid 3 ids this converter claims, not ones it can turn back into Grid 2 commands.
 */
using System;
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using G2Command = SyreVan.Grids.Storage.Grid2.Common.Command;
using G2CommandParameter = SyreVan.Grids.Storage.Grid2.Common.CommandParameter;
using G3CommandDefinition = SyreVan.Grids.Storage.Grid3.Common.CommandDefinition;
using G3Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using SyreVan.Grids.Storage.PlugIns.Access;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    class RestCommandConverter : CommandConverter
    {
        public override IEnumerable<string> G2CommandIds
        {
            get { yield return "mouse.restdwell"; }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return RestEyeGazeCommandDefinition.Instance.ID;
                yield return RestSwitchCommandDefinition.Instance.ID;
                yield return RestTouchCommandDefinition.Instance.ID;
                yield return RestPointerCommandDefinition.Instance.ID;
                yield return RestAllCommandDefinition.Instance.ID;
                yield return RestVoiceRecognitionCommandDefinition.Instance.ID;
            }
        }

        /// <summary>
        /// A missing P1 is read as "0", so a bare command becomes the rest-all command. This is an
        /// iterator, so the NotImplementedException for a value outside "0" to "5" is raised only
        /// when the result is enumerated, not when the method is called.
        /// </summary>
        protected override IEnumerable<G3Command> OnConvert(G2Command g2Command, CommandConversionContext context)
        {
            g2Command.Parameters.TryGetValue(1, out var p1);
            switch (p1?.Value ?? "0")
            {
                case "0":
                    yield return G3Command.FromCommandID(RestAllCommandDefinition.Instance.ID);
                    break;
                case "1":
                    yield return G3Command.FromCommandID(RestPointerCommandDefinition.Instance.ID);
                    break;
                case "2":
                    yield return G3Command.FromCommandID(RestEyeGazeCommandDefinition.Instance.ID);
                    break;
                case "3":
                    yield return G3Command.FromCommandID(RestSwitchCommandDefinition.Instance.ID);
                    break;
                // Values "4" and "5" both give the voice recognition rest; no P1 value produces
                // the touch rest that G3CommandIds lists.
                case "4":
                case "5":
                    yield return G3Command.FromCommandID(RestVoiceRecognitionCommandDefinition.Instance.ID);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        protected override IEnumerable<G2Command> OnConvertBack(G3Command g3Command)
        {
            yield break;
        }
    }
}
