/*
 * Converts the Grid2 environment control add and send-now commands into one Grid3 accessory
 * command. Parameter 1 holds "accessory type:action": the type picks an accessory command
 * definition, and the action picks one of that definition's actions. The G2 id decides whether the
 * transmitter sends once or adds to a queue. An unknown type yields no command, while an unknown
 * action still yields the command with no action set.
 */
using JetBrains.Annotations;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public class EnvironmentControlActionCommandConverter : CommandConverter
    {
        /// <summary>
        /// Both mapping fields are built on the first use of their properties and then reused for
        /// the life of the converter instance.
        /// </summary>
        private Dictionary<string, AccessoryActionCommandDefinition>? _accessoryTypeMapping;
        private Dictionary<string, AccessoryAction>? _accessoryActionMapping;

        public override IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "environmentcontrol.add";
                yield return "environmentcontrol.sendnow";
            }
        }

        public override IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "EnvironmentControl.AlarmAccessory";
                yield return "EnvironmentControl.AudioAccessory";
                yield return "EnvironmentControl.BedAccessory";
                yield return "EnvironmentControl.BlindAccessory";
                yield return "EnvironmentControl.ChairAccessory";
                yield return "EnvironmentControl.CurtainAccessory";
                yield return "EnvironmentControl.DoorAccessory";
                yield return "EnvironmentControl.DvdAccessory";
                yield return "EnvironmentControl.IntercomAccessory";
                yield return "EnvironmentControl.LightSwitchAccessory";
                yield return "EnvironmentControl.SetTopBoxAccessory";
                yield return "EnvironmentControl.SocketAccessory";
                yield return "EnvironmentControl.TelephoneAccessory";
                yield return "EnvironmentControl.TelevisionAccessory";
                yield return "EnvironmentControl.WindowAccessory";
            }
        }

        /// <summary>
        /// Fallback names for accessory types that no definition in
        /// AccessoryActionCommandDefinition.All reports as its own AccessoryType. This mapping is
        /// consulted only after that lookup fails.
        /// </summary>
        private Dictionary<string, AccessoryActionCommandDefinition> AccessoryTypeMapping
        {
            get
            {
                return _accessoryTypeMapping ??= new Dictionary<string, AccessoryActionCommandDefinition>
                {
                    { "doors and windows", DoorAccessoryCommandDefinition.Instance },
                    { "curtains and blinds", BlindAccessoryCommandDefinition.Instance },
                };
            }
        }

        /// <summary>
        /// Fallback for action text that matches no action id of the chosen definition by name.
        /// </summary>
        private Dictionary<string, AccessoryAction> AccessoryActionMapping
        {
            get
            {
                return _accessoryActionMapping ??= new Dictionary<string, AccessoryAction>
                {
                    { "#", AccessoryAction.Hash },
                };
            }
        }

        /// <summary>
        /// This method returns arrays or empty sequences directly rather than yielding, so all its
        /// work, and any exception, happens when it is called.
        /// </summary>
        protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, [NotNull] CommandConversionContext context)
        {
            if (!g2Command.Parameters.ContainsKey(1))
            {
                return Enumerable.Empty<Command>();
            }

            // "doors and windows:open" splits into the type "doors and windows" and the action
            // "open". Tokens after the second are ignored, and a value without a colon yields no
            // command.
            var tokens = g2Command.Parameters[1].Value.Split(':');
            if (tokens.Count() < 2)
            {
                return Enumerable.Empty<Command>();
            }

            var accessoryType = tokens[0];
            // Spaces are removed only from the action, so "volume up" becomes "volumeup". The type
            // keeps its spaces for the lookups below.
            var actionType = tokens[1].Replace(" ", string.Empty);

            // SingleOrDefault throws if two definitions share the same AccessoryType.
            var definition = AccessoryActionCommandDefinition.All.SingleOrDefault(def => def.AccessoryType == accessoryType);
            if (definition == null && AccessoryTypeMapping.ContainsKey(accessoryType))
            {
                definition = AccessoryTypeMapping[accessoryType];
            }

            if (definition == null)
            {
                return Enumerable.Empty<Command>();
            }

            var result = Command.FromCommandID(definition.ID);

            // A purely numeric action is prefixed, so "5" becomes "number5" before it is compared
            // with the action ids.
            if (int.TryParse(actionType, out var _))
            {
                actionType = "number" + actionType;
            }

            // Compares each action id's ToString with the text, ignoring case. Exactly one match
            // is needed; otherwise the AccessoryActionMapping fallback is tried, and if that fails
            // too, no action is set.
            var matchingActions = definition.Actions.Select(a => a.Id).Where(a => a.ToString().Equals(actionType, StringComparison.OrdinalIgnoreCase)).ToArray();
            if (matchingActions.Count() == 1)
            {
                AccessoryActionCommandDefinition.SetAction(result.Parameters, matchingActions[0]);
            }
            else if (AccessoryActionMapping.ContainsKey(actionType))
            {
                AccessoryActionCommandDefinition.SetAction(result.Parameters, AccessoryActionMapping[actionType]);
            }

            if (g2Command.Id == "environmentcontrol.sendnow")
            {
                RepeatCommandDefinition<TransmitterCommandType>.SetCommandType(result.Parameters, TransmitterCommandType.SinglePress);
            }
            else
            {
                RepeatCommandDefinition<TransmitterCommandType>.SetCommandType(result.Parameters, TransmitterCommandType.AddToQueue);
            }

            return new[] { result };
        }

        protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
        {
            yield break;
        }
    }
}
