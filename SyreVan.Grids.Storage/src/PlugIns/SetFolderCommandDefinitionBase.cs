/*
 * Gives folder-setting commands a "foldername" string parameter, read and written through static
 * helpers. Their execution type is Asynchronous unless a subclass overrides it. Subclasses add
 * their own parameters through FolderParameterDefinitions, which come after the folder name.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns
{
    public abstract class SetFolderCommandDefinitionBase : CommandDefinition
    {
        private const string FolderNameParameterKey = "foldername";

        public static string GetFolderName(ParameterDictionary parameters)
        {
            // A null Value casts to null, while any non-string Value throws InvalidCastException.
            return (string)parameters[FolderNameParameterKey].Value;
        }

        public static void SetFolderName(ParameterDictionary parameters, string value)
        {
            parameters[FolderNameParameterKey].Value = value;
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                // The iterator runs again on each enumeration, building a new definition with an
                // empty default every time; a subclass adding two definitions yields three, with
                // foldername first.
                yield return new StringParameterDefinition(FolderNameParameterKey, string.Empty);
                foreach (var definition in FolderParameterDefinitions)
                    yield return definition;
            }
        }

        protected virtual IEnumerable<ParameterDefinition> FolderParameterDefinitions =>
            Enumerable.Empty<ParameterDefinition>();
    }
}
