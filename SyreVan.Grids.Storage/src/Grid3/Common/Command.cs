/*
 * Pairs a command definition with a live parameter dictionary built from that definition's
 * parameter definitions, and re-raises each parameter's ValueChanged as the command's own
 * ParameterValueChanged. FromCommandID looks the definition up through the global service
 * container. GetImages and GetFiles ask each parameter definition for the images or files its
 * current value refers to, while Clone and ToString walk the same parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Common
{
    public class Command : KeepsUnknownNodesBase
    {
        private readonly CommandDefinition _commandDefinition;
        private readonly ParameterDictionary _parameters;

        public CommandDefinition CommandDefinition { get { return _commandDefinition; } }
        public string Id { get { return _commandDefinition.ID; } }

        public ParameterDictionary Parameters { get { return _parameters; } }

        /// <summary>
        /// Scratch storage that XmlIgnore keeps out of XML; it starts empty and Clone does not
        /// carry it over.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, object> TempData { get; private set; }

        public event EventHandler ParameterValueChanged;

        public static Command FromCommandID(string commandID)
        {
            var container = SyreVan.Services.ServiceContainer.GlobalInstance;
            var provider = container.GetService<ICommandDefinitionProvider>();

            var commandDefinition = provider.GetCommandDefinition(commandID);
            return new Command(commandDefinition);
        }

        public Command(CommandDefinition commandDefinition)
        {
            TempData = new Dictionary<string, object>();
            _commandDefinition = commandDefinition;
            _parameters = ParameterDictionary.Create(_commandDefinition.ParameterDefinitions);
            // Only parameters present at construction are hooked, so entries added to the
            // dictionary later do not raise ParameterValueChanged.
            foreach (var pair in _parameters.Values)
            {
                pair.ValueChanged += (sender, e) => { RaiseParameterValueChanged(); };
            }
        }

        /// <summary>
        /// configure runs after the handlers are attached but before any caller can subscribe, so
        /// its changes reach no outside listener.
        /// </summary>
        public Command(CommandDefinition commandDefinition, Action<ParameterDictionary> configure)
            : this(commandDefinition)
        {
            configure(Parameters);
        }

        private void RaiseParameterValueChanged()
        {
            if (ParameterValueChanged != null)
                ParameterValueChanged(this, EventArgs.Empty);
        }


        public IEnumerable<GridImage> GetImages()
        {
            return Parameters.SelectMany(x => x.Value.ParameterDefinition.GetImages(x.Value.Value));
        }

        public IEnumerable<EmbeddedFileData> GetFiles()
        {
            return Parameters
                .SelectMany(x => x.Value.ParameterDefinition.GetFiles(x.Value.Value))
                .Select(x => EmbeddedFileData.Combine(x, string.Format(StringTranslator.T("{0} command", "Grid Set Report"), CommandDefinition.DisplayName)));
        }

        public Command Clone()
        {
            var result = new Command(CommandDefinition);

            foreach (var parameter in Parameters)
            {
                // Keys line up because the clone's dictionary is built from the same definition;
                // event subscribers are not copied.
                result.Parameters[parameter.Key].Value = parameter.Value.Value;
            }

            return result;
        }

        public override string ToString()
        {
            // With parameters a=1 and b unset, the text after the definition ID is ". a=1;b=;",
            // since a null value adds nothing between = and ;.
            var parameterDefinitionsString = Parameters.Aggregate(string.Empty, (current, parameterDefinition) => current + parameterDefinition.Key + "=" + parameterDefinition.Value.Value?.ToString() + ";");
            return CommandDefinition.ID + ". " + parameterDefinitionsString;
        }
    }
}
