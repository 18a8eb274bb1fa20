/*
 * Base class for commands that open an embedded file. Each such command takes a file-data
 * parameter under a fixed key first, then any extra parameters a subclass supplies. Every such
 * command runs asynchronously. The static getter and setter read and write that parameter in a
 * ParameterDictionary, so callers never handle the key themselves.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UI;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.GridSets;

namespace SyreVan.Grids.Storage.PlugIns
{
    public abstract class OpenEmbeddedFileCommandDefinitionBase : CommandDefinition
    {
        private const string FileDataParameterKey = "filedata";

        public static FileData GetFileData(ParameterDictionary parameters)
        {
            // The stored value must be a FileData or null, otherwise the cast throws.
            return (FileData)parameters[FileDataParameterKey].Value;
        }

        public static void SetFileData(ParameterDictionary parameters, FileData value)
        {
            parameters[FileDataParameterKey].Value = value;
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        public abstract ExternalFileType FileFilter { get; }

        /// <summary>
        /// Sealed so the file-data definition always comes first; subclasses add parameters through
        /// EmbeddedFileParameterDefinitions.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new FileDataParameterDefinition(FileDataParameterKey);

                foreach (var p in EmbeddedFileParameterDefinitions)
                    yield return p;
            }
        }

        protected virtual IEnumerable<ParameterDefinition> EmbeddedFileParameterDefinitions => new ParameterDefinition[]{};
    }
}
