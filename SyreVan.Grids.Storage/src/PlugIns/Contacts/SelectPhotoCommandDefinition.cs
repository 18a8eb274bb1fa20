/*
 * Describes a contacts command, hidden from the browser, that opens embedded photo files and holds
 * a picture reference in its parameters. One string parameter is declared under the "picture" key,
 * and the static accessors read and write that same entry; texts are null, symbols empty and
 * execution synchronous and blocking.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Contacts
{
    public class SelectPhotoCommandDefinition : OpenEmbeddedFileCommandDefinitionBase
    {
        /// <summary>
        /// Single source of the key used by the declaration and both accessors, so they always
        /// agree.
        /// </summary>
        private const string PictureReferenceKey = "picture";

        private static SelectPhotoCommandDefinition _instance;
        public static SelectPhotoCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new SelectPhotoCommandDefinition());
            }
        }

        private SelectPhotoCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "Contacts.SelectPhoto"; }
        }

        public override string DisplayName
        {
            get { return null; }
        }

        public override string DisplayShortDescription
        {
            get { return null; }
        }

        public override string DisplayDescription
        {
            get { return null; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Contacts; }
        }

        public override int SortIndex
        {
            get { return 7; }
        }

        public override bool IsDisplayedInBrowser
        {
            get { return false; }
        }

        public override ExternalFileType FileFilter
        {
            get { return ExternalFileType.Photos; }
        }

        protected sealed override IEnumerable<ParameterDefinition> EmbeddedFileParameterDefinitions
        {
            get
            {
                // Declares the one parameter; null is passed as the definition's second argument.
                yield return new StringParameterDefinition(PictureReferenceKey, null);
            }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Returns an empty sequence instead of yielding, so this command contributes no symbol
            // references.
            return Enumerable.Empty<string>();
        }

        public static string GetPictureReference(ParameterDictionary parameters)
        {
            // Casts the stored Value to string: a null value gives null, and a value of another
            // type throws InvalidCastException.
            return (string)parameters[PictureReferenceKey].Value;
        }

        public static void SetPictureReference(ParameterDictionary parameters, string value)
        {
            // Assigns Value on the entry the indexer returns for the key rather than adding a new
            // entry.
            parameters[PictureReferenceKey].Value = value;
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationBlocking;
        }
    }
}
