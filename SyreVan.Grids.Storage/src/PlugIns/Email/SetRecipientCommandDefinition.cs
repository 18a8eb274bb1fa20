using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// The definition for the SetRecipient command.
    /// </summary>
    public class SetRecipientCommandDefinition : EmailCommandDefinitionBase
    {
        #region Singleton

        private static SetRecipientCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="SetRecipientCommandDefinition"/>.
        /// </summary>
        public static SetRecipientCommandDefinition Instance
        {
            get
            {
                return _instance ??= new SetRecipientCommandDefinition();
            }
        }

        #endregion

        #region Constructors

        private SetRecipientCommandDefinition()
        {
        }

        #endregion

        #region Parameter Keys

        /// <summary>
        /// Gets a string constant representing the key for the name parameter of SetRecipient commands.
        /// </summary>
        private const string NameParameterKey = "name";

        /// <summary>
        /// Gets a string constant representing the key for the address parameter of SetRecipient commands.
        /// </summary>
        private const string AddressParameterKey = "address";

        #endregion

        #region Methods
        /// <summary>
        /// Gets the name of the recipient of the email message.
        /// </summary>
        /// <param name="parameters">The parameter collection from which the property will be retrieved.</param>
        /// <returns>A string containing the name of the recipient of the email message.</returns>
        public static string GetName(ParameterDictionary parameters)
        {
            return (string)parameters[NameParameterKey].Value;
        }

        /// <summary>
        /// Sets the name of the recipient of the email message.
        /// </summary>
        /// <param name="parameters">The command instance in which the value will be stored.</param>
        /// <param name="value">A string containing the name of the recipient of the email message.</param>
        public static void SetName(ParameterDictionary parameters, string value)
        {
            parameters[NameParameterKey].Value = value;
        }

        /// <summary>
        /// Gets the email address of the recipient of the email message.
        /// </summary>
        /// <param name="parameters">The parameter collection from which the property will be retrieved.</param>
        /// <returns>A string containing the email address of the recipient of the email message.</returns>
        public static string GetAddress(ParameterDictionary parameters)
        {
            return (string)parameters[AddressParameterKey].Value;
        }

        /// <summary>
        /// Sets the email address of the recipient of the email message.
        /// </summary>
        /// <param name="parameters">The command instance in which the value will be stored.</param>
        /// <param name="value">A string containing the email address of the recipient of the email message.</param>
        public static void SetAddress(ParameterDictionary parameters, string value)
        {
            parameters[AddressParameterKey].Value = value;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the unique identifier for the command.
        /// </summary>
        public override string ID
        {
            get { return "Email.SetRecipient"; }
        }

        /// <summary>
        /// Gets the display name for the command.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Set recipient", "Email"); }
        }

        /// <summary>
        /// Gets the short description for the command.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Set email recipient.", "Email"); }
        }

        /// <summary>
        /// Gets the long description for the command.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T(
                    "Set the email recipient to a specified name and email address.",
                    "Email");
            }
        }

        /// <summary>
        /// Gets the category that the command belongs to.
        /// </summary>
        public override CommandCategory Category
        {
            get { return CommandCategories.EmailWorkspace; }
        }

        /// <summary>
        /// Gets the relative order that the command should appear in a list of the commands.
        /// </summary>
        public override int SortIndex
        {
            get { return 3; }
        }

        /// <summary>
        /// Gets a sequence of parameters as implemented by the command definition.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new StringParameterDefinition(NameParameterKey, string.Empty);
                yield return new StringParameterDefinition(AddressParameterKey, string.Empty);
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Gets a sequence of names of embedded resources representing symbol image files that represent this command.
        /// </summary>
        /// <returns>A sequence of symbol resource names.</returns>
        /// <remarks>Symbol resource names are in the format "mylibrary:Subfolder.Image".</remarks>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "contact.wmf";
        }


        #endregion
    }
}
