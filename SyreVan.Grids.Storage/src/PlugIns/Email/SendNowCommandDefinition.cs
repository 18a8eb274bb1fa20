using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// The definition for the Email SendNow command.
    /// </summary>
    public class SendNowCommandDefinition : EmailCommandDefinitionBase
    {
        #region Singleton

        private static SendNowCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="SendNowCommandDefinition"/>.
        /// </summary>
        public static SendNowCommandDefinition Instance
        {
            get
            {
                return _instance ??= new SendNowCommandDefinition();
            }
        }

        #endregion

        #region Constructors

        private SendNowCommandDefinition()
        {
        }

        #endregion

        #region Parameter Keys

        /// <summary>
        /// Gets a string constant representing the key for the name parameter of SendNow commands.
        /// </summary>
        private const string NameParameterKey = "name";

        /// <summary>
        /// Gets a string constant representing the key for the address parameter of SendNow commands.
        /// </summary>
        private const string AddressParameterKey = "address";

        /// <summary>
        /// Gets a string constant representing the key for the message content parameter of SendNow commands.
        /// </summary>
        private const string MessageParameterKey = "message";

        #endregion

        #region Methods
        /// <summary>
        /// Gets the name of the person to send an email message to.
        /// </summary>
        /// <param name="parameters">The parameter collection from which the property will be retrieved.</param>
        /// <returns>A string containing the name of the person to send an email message to.</returns>
        public static string GetName(ParameterDictionary parameters)
        {
            return (string)parameters[NameParameterKey].Value;
        }

        /// <summary>
        /// Sets the name of the person to send an email message to.
        /// </summary>
        /// <param name="parameters">The command instance in which the value will be stored.</param>
        /// <param name="value">A string containing the name of the person to send an email message to.</param>
        public static void SetName(ParameterDictionary parameters, string value)
        {
            parameters[NameParameterKey].Value = value;
        }

        /// <summary>
        /// Gets the email address of the person to send an email message to.
        /// </summary>
        /// <param name="parameters">The parameter collection from which the property will be retrieved.</param>
        /// <returns>A string containing the email address of the person to send an email message to.</returns>
        public static string GetAddress(ParameterDictionary parameters)
        {
            return (string)parameters[AddressParameterKey].Value;
        }

        /// <summary>
        /// Sets the email address of the person to send an email message to.
        /// </summary>
        /// <param name="parameters">The command instance in which the value will be stored.</param>
        /// <param name="value">A string containing the email address of the person to send an email message to.</param>
        public static void SetAddress(ParameterDictionary parameters, string value)
        {
            parameters[AddressParameterKey].Value = value;
        }

        /// <summary>
        /// Gets the text of the message to send.
        /// </summary>
        /// <param name="parameters">The parameter collection from which the property will be retrieved.</param>
        /// <returns>A text object containing the text of the message to send.</returns>        
        public static TextBase GetMessage(ParameterDictionary parameters)
        {
            return (TextBase)parameters[MessageParameterKey].Value;
        }

        /// <summary>
        /// Sets the text of the message to send.
        /// </summary>
        /// <param name="parameters">The command instance in which the value will be stored.</param>
        /// <param name="value">A text object containing the text of the message to send.</param>
        public static void SetMessage(ParameterDictionary parameters, TextBase value)
        {
            parameters[MessageParameterKey].Value = DocumentController.ExtractSignificantChild(value.Clone());
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the unique identifier for the command.
        /// </summary>
        public override string ID
        {
            get { return "Email.SendNow"; }
        }

        /// <summary>
        /// Gets the display name for the command.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Instant email", "Email"); }
        }

        /// <summary>
        /// Gets the short description for the command.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Send an email.", "Email"); }
        }

        /// <summary>
        /// Gets the long description for the command.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T(
                    "Send an email to a specified recipient with a specified message.\n\nThis does not use the message or recipients in the email writing area.",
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
            get { return 8; }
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
                yield return new TextBaseParameterDefinition(MessageParameterKey, new Document());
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
            yield return "mail-contact-message.wmf";
        }

        #endregion
    }
}
